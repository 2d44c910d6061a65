// Stand-in for the host's drawing database: reads and writes the stand-in's own plain XML drawing
// format at the path given (see README); no real DWG is read or written.
using System;
using System.IO;
using System.Xml.Linq;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class Database : IDisposable
    {
        private XDocument m_drawing;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            m_drawing = new XDocument(new XElement("Drawing"));
        }

        public string Filename { get; private set; } = "";

        public void ReadDwgFile(string fileName, FileShare mode, bool allowCPConversion, string password)
        {
            XDocument drawing = XDocument.Load(fileName);
            if (drawing.Root == null || drawing.Root.Name != "Drawing")
                throw new InvalidDataException(fileName + " is not a drawing.");
            m_drawing = drawing;
            Filename = Path.GetFullPath(fileName);
        }

        public void Dispose()
        {
        }
    }
}
