// Stand-in for the collaboration platform server's client helpers (MelleRia.Cad.DataInteraction.DTOInfoMethod):
// JSON text of the DTOs, and files put into and taken from the store folder's file store (see Store.cs).
using System.Collections.Generic;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.DataInteraction
{
    public static class DTOInfoMethod
    {
        public static string GetJsonString(object value)
        {
            return Store.ToJson(value);
        }

        public static AuditMarkEntDTO GetAuditMarkEntDTOJsonObject(string json)
        {
            return Store.FromJson<AuditMarkEntDTO>(json);
        }

        public static List<BackstageTemplateAttDTO> GetBackstageTemplateAttJsonObject(string json)
        {
            return Store.FromJson<List<BackstageTemplateAttDTO>>(json);
        }

        public static PDFSignPositionDTO GetPDFSignPositionDTOJsonObject(string json)
        {
            return Store.FromJson<PDFSignPositionDTO>(json);
        }

        public static Dictionary<long, string> GetXrefInfoJsonObject(string json)
        {
            return Store.FromJson<Dictionary<long, string>>(json) ?? new Dictionary<long, string>();
        }

        /// <summary>Copies the file into the file store; returns its new file id.</summary>
        public static string UploadFileToFileStore(string filePath)
        {
            return Store.PutFile(filePath);
        }

        public static string UploadFile2FileStore(string filePath)
        {
            return Store.PutFile(filePath);
        }

        public static bool DownloadFileFromUri(string fileId, string localPath)
        {
            return Store.GetFile(fileId, localPath);
        }
    }
}
