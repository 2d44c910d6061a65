// Stand-in for the collaboration platform's file store client (MelleRia.Cad.DataInteraction.FileService):
// an upload copies the file into the store folder's file store (see Store.cs); the address is not used.
namespace MelleRia.Cad.DataInteraction
{
    public class FileService
    {
        public FileService(string fileStoreUrl)
        {
        }

        /// <summary>Stores the file under the given name; returns its new file id and sets its size.</summary>
        public string UploadFile(string fileName, string filePath, ref long size)
        {
            string id = Store.PutFile(filePath, fileName);
            size = Store.FileSize(id);
            return id;
        }
    }
}
