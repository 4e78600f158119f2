/*
 * Stand-in for evveVan.Engine.DataSource, the indexing engine's base class for a source of
 * documents. The engine itself is the host program and is not part of this library: it calls
 * Rewind, then GetNextDoc until it returns false, and after each document reads its name, title,
 * dates and content from the Doc members.
 */
using System;
using System.IO;

namespace evveVan.Engine
{
    public abstract class DataSource : IDisposable
    {
        /// <summary>
        /// The current document's name, such as its URL.
        /// </summary>
        public string DocName;

        /// <summary>
        /// The current document's title.
        /// </summary>
        public string DocDisplayName;

        public DateTime DocModifiedDate;

        public DateTime DocCreatedDate;

        /// <summary>
        /// The current document's content.
        /// </summary>
        public Stream DocStream;

        /// <summary>
        /// Goes back to the first document; false when the source cannot be read.
        /// </summary>
        public abstract bool Rewind();

        /// <summary>
        /// Moves to the next document and fills the Doc members; false when there are no more.
        /// </summary>
        public abstract bool GetNextDoc();

        public virtual void Dispose()
        {
        }
    }
}
