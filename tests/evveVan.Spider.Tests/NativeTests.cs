/*
 * Unit tests that call the native string, crawl-spec, Unicode conversion, URL and filter routines
 * exported through Module directly, reading their structs at raw byte offsets. Text copies a
 * managed string's UTF-8 bytes into malloc'd memory so native calls can take it. Read turns a
 * DString back into managed text. Each test allocates its native structs with malloc, fills them
 * through Module calls, then checks fields or returned text.
 */
using System.Text;
using Xunit;

namespace evveVan.Spider.Tests
{
    public unsafe class NativeTests
    {
        /// <summary>
        /// Allocates the UTF-8 length plus one byte and copies the encoded bytes to the front of
        /// the block.
        /// </summary>
        private static sbyte* Text(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            sbyte* native = (sbyte*)Module.malloc((uint)bytes.Length + 1);
            new System.Span<byte>(bytes).CopyTo(new System.Span<byte>(native, bytes.Length));
            return native;
        }

        private static string Read(DString* ds)
        {
            // Decodes exactly as many bytes as the int at offset 4 gives, so the result does not
            // depend on any byte after the text.
            return new string(Module.DString_GetText(ds), 0, *(int*)((byte*)ds + 4), Encoding.UTF8);
        }

        [Fact]
        public void DStringGrowsPastItsCapacityAndKeepsItsBytes()
        {
            DString* ds = (DString*)Module.malloc(20);
            Module.DString_Assign(ds, Text("ab"));
            // Starting from "ab" and appending 1000 digits that cycle 0 to 9 gives 1002
            // characters, so the buffer must grow several times.
            for (int i = 0; i < 1000; i++)
            {
                Module.DString_AppendChar(ds, (sbyte)('0' + i % 10));
            }
            DString* copy = (DString*)Module.malloc(20);
            // The copy is taken before ds is reassigned to "x", so the checks show copy keeps its
            // own bytes rather than sharing ds's buffer.
            Module.DString_Assign(copy, ds);
            Module.DString_Assign(ds, Text("x"));

            // Offset 4 is the length Read uses, and the int at offset 8 must be at least that
            // large.
            Assert.Equal(1002, *(int*)((byte*)copy + 4));
            Assert.True(*(int*)((byte*)copy + 8) >= 1002);
            Assert.StartsWith("ab0123456789", Read(copy));
            // The last digit comes from i = 999, which is 9, so the text ends in 6789.
            Assert.EndsWith("6789", Read(copy));
            Assert.Equal("x", Read(ds));
            Module.DString_Destroy(ds);
            Module.DString_Destroy(copy);
        }

        [Fact]
        public void SpecSetGrowsAndHoldsItsOwnCopies()
        {
            CCrawlSpecArray* set = (CCrawlSpecArray*)Module.malloc(392);
            HttpReader.CHttpCrawlSpec* spec = (HttpReader.CHttpCrawlSpec*)Module.malloc(372);
            for (int i = 0; i < 20; i++)
            {
                // One spec buffer is reused: the URL goes into the DString at its start, a pattern
                // is added to the set at offset 184, and the int at offset 160 gets i.
                Module.DString_Assign((DString*)spec, Text("http://127.0.0.1/" + i));
                // The set at 184 is never cleared, so after iteration i it holds i + 1 patterns,
                // which the later count check relies on.
                Module.DStringSet_Append((DStringSet*)((byte*)spec + 184), Text("*." + i), -1);
                *(int*)((byte*)spec + 160) = i;
                // Append returns the new entry's index, which equals i for each of the 20 appends.
                Assert.Equal(i, Module.CrawlSpecArray_Append(set, spec));
            }
            // Changing the source after all appends checks that the stored entries are copies and
            // do not follow spec.
            Module.DString_Assign((DString*)spec, Text("changed"));

            Assert.Equal(20, Module.CrawlSpecArray_GetCount(set));
            Assert.True(*(int*)set >= 20);
            for (int i = 0; i < 20; i++)
            {
                byte* copy = (byte*)Module.CrawlSpecArray_Get(set, i);
                Assert.Equal("http://127.0.0.1/" + i, Read((DString*)copy));
                Assert.Equal(i, *(int*)(copy + 160));
                // Entry i was copied when the shared set held i + 1 patterns, and its last
                // pattern, at index i, is "*." + i.
                Assert.Equal(i + 1, Module.DStringSet_GetCount((DStringSet*)(copy + 184)));
                Assert.Equal("*." + i, new string(Module.DStringSet_GetAt((DStringSet*)(copy + 184), i)));
            }
            Module.CrawlSpecArray_Clear(set);
            Assert.Equal(0, Module.CrawlSpecArray_GetCount(set));
        }

        [Fact]
        public void StatusAndFileInfoCopiesAreWhole()
        {
            byte* status = (byte*)Module.malloc(80);
            byte* other = (byte*)Module.malloc(80);
            // A byte near the end of the 80-byte status must survive the copy, so the copy has to
            // cover the whole struct.
            other[72] = 1;
            Module.DownloadStatus_CopyFrom((HttpReader.DownloadStatus*)status, (HttpReader.DownloadStatus*)other);
            Assert.Equal(1, status[72]);

            byte* reader = (byte*)Module.malloc(160);
            byte* info = (byte*)Module.malloc(1620);
            *(int*)(reader + 4) = (int)Text("page.html");
            Module.InputStreamReader_GetFileInfo((dtsInputStreamReader*)reader, (dtsFileInfo*)info);
            Assert.Equal("page.html", new string((sbyte*)info + 512));
        }

        [Fact]
        public void ConversionsResumeWhereTheOutputFilledAndKeepUnsignedValues()
        {
            uint* wide = stackalloc uint[] { 65, 0x1F600 };
            uint* source = wide;
            ushort* units = stackalloc ushort[2];
            ushort* target = units;
            // 65 takes one unit, but the pair for 0x1F600 does not fit in the single unit left, so
            // the call returns 2 and leaves source at 0x1F600.
            Assert.Equal(2, Module.ConvertUTF32toUTF16(&source, wide + 2, &target, units + 2, 0));
            target = units;
            // With target reset, the same call resumes at 0x1F600 and finishes with 0.
            Assert.Equal(0, Module.ConvertUTF32toUTF16(&source, wide + 2, &target, units + 2, 0));
            Assert.Equal(new ushort[] { 0xD83D, 0xDE00 }, new[] { units[0], units[1] });

            ushort* text = stackalloc ushort[] { 0xD83D, 0xDE00, 66 };
            ushort* from = text;
            uint* chars = stackalloc uint[1];
            uint* to = chars;
            // The pair decodes to 0x1F600 and fills the one-slot output, so the call returns 2 and
            // leaves from at 66 for the next call.
            Assert.Equal(2, Module.ConvertUTF16toUTF32(&from, text + 3, &to, chars + 1, 0));
            Assert.Equal(0x1F600u, chars[0]);
            to = chars;
            Assert.Equal(0, Module.ConvertUTF16toUTF32(&from, text + 3, &to, chars + 1, 0));
            Assert.Equal(66u, chars[0]);

            sbyte* digits = (sbyte*)Module.malloc(36);
            // 3000000000 is above int's maximum of 2147483647, so the check shows ultoa keeps the
            // value unsigned.
            Assert.Equal("3000000000", new string(Module.ultoa(3000000000u, digits, 10)));
        }

        [Fact]
        public void LinksResolveAgainstThePageAddress()
        {
            DString* result = (DString*)Module.malloc(20);
            // Returns the resolved text when Url_Resolve returns 0, otherwise null; every call
            // reuses the same result DString.
            string Resolve(string page, string href) => Module.Url_Resolve(result, Text(page), Text(href)) == 0 ? Read(result) : null;

            // The page's query is dropped and its last path segment is replaced.
            Assert.Equal("http://h:8/a/c.html", Resolve("http://h:8/a/b.html?x=1", "c.html"));
            // A colon inside the href's query does not make it count as a scheme.
            Assert.Equal("http://h:8/a/c.html?at=12:00", Resolve("http://h:8/a/b.html", "c.html?at=12:00"));
            // Each .. removes one directory from /a/b/.
            Assert.Equal("http://h:8/c.html", Resolve("http://h:8/a/b/d.html", "../../c.html"));
            Assert.Equal("http://h:8/a/c.html", Resolve("http://h:8/a/b.html", "./c.html"));
            Assert.Equal("http://h:8/", Resolve("http://h:8/a/b.html", "/"));
            // A query-only href keeps the page path and replaces its query.
            Assert.Equal("http://h:8/a/b.html?y=2", Resolve("http://h:8/a/b.html?x=1", "?y=2"));
            // A scheme-relative href keeps the page's scheme but takes a new host.
            Assert.Equal("http://other/p", Resolve("http://h:8/a/b.html", "//other/p"));
            Assert.Equal("https://other/", Resolve("http://h:8/", "https://other/"));
            // mailto links and fragment-only links both give a nonzero result.
            Assert.Null(Resolve("http://h:8/", "mailto:a@b"));
            Assert.Null(Resolve("http://h:8/", "#top"));
        }

        [Fact]
        public void FilenamePatternsMatchTheTailOrWithASlashTheWholeUrl()
        {
            DStringSet* set = (DStringSet*)Module.malloc(40);
            // The ? needs exactly one more character, so *.HTM? matches page.html despite the
            // different case but not page.htm.
            Module.DStringSet_Append(set, Text("*.HTM?"), -1);
            // A pattern containing a slash is checked against the whole URL, not just the file
            // name.
            Module.DStringSet_Append(set, Text("*/private/*"), -1);

            Assert.NotEqual(0, Module.MatchesAnyFilter(Text("http://h/a/page.html"), Text("page.html"), set));
            Assert.NotEqual(0, Module.MatchesAnyFilter(Text("http://h/private/x.txt"), Text("x.txt"), set));
            // page.html appears only inside the path here, and the file name notes.txt matches
            // neither pattern.
            Assert.Equal(0, Module.MatchesAnyFilter(Text("http://h/page.html/notes.txt"), Text("notes.txt"), set));
            Assert.Equal(0, Module.MatchesAnyFilter(Text("http://h/a/page.htm"), Text("page.htm"), set));
        }
    }
}
