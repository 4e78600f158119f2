using System.Text;
using evveVan.Spider;

namespace evveVan.Spider.Tests
{
    /// <summary>
    /// An HttpDataSource that lets a test look into the native web cache.
    /// </summary>
    public class InspectableSource : HttpDataSource
    {
        /// <summary>
        /// The error the crawl recorded for url in the cache's error table (offset 212 of the cache
        /// at 400), or 0 when none.
        /// </summary>
        public unsafe int ErrorOf(string url)
        {
            CStringHashTable* table = (CStringHashTable*)((byte*)pDataSource + 400 + 212);
            fixed (byte* text = Encoding.UTF8.GetBytes(url + "\0"))
            {
                CStringHashTable.HashNode** bucket = Module.ChunkedHashNodePtrArray_At((CChunkedHashNodePtrArray*)((byte*)table + 28), Module.StringHashTable_GetBucketIndex(table, (sbyte*)text));
                CStringHashTable.HashNode* node = Module.StringHashTable_FindInChain(table, (CStringHashTable.HashNode*)*(int*)bucket, (sbyte*)text);
                return node == null ? 0 : *(int*)((byte*)node + 8);
            }
        }
    }
}
