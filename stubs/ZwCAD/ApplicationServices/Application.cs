// Stand-in for the host's ZwSoft.ZwCAD.ApplicationServices API: the application and its documents.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> m_documents = new List<Document>();
        private int m_untitled;

        public Document MdiActiveDocument { get; set; }

        public int Count => m_documents.Count;

        /// <summary>Opens the drawing at the path and makes it the active document.</summary>
        public Document Open(string fileName)
        {
            var database = new Database(false, true);
            database.ReadDwgFile(fileName, FileShare.ReadWrite, true, "");
            return Activate(new Document(database, Path.GetFullPath(fileName)));
        }

        /// <summary>Starts a new, untitled drawing.</summary>
        public Document Add(string templateFileName)
        {
            m_untitled++;
            return Activate(new Document(new Database(true, false), "Drawing" + m_untitled + ".dwg"));
        }

        private Document Activate(Document document)
        {
            m_documents.Add(document);
            MdiActiveDocument = document;
            return document;
        }

        public IEnumerator GetEnumerator() => m_documents.GetEnumerator();
    }

    public class Document
    {
        internal Document(Database database, string name)
        {
            Database = database;
            Name = name;
        }

        public Database Database { get; }

        public string Name { get; }
    }
}
