// Stand-in for the collaboration platform server (MelleRia.Cad.DataInteraction.ServerProjectData), the
// results (products) and what hangs on them: results/ holds each code's current result in its folder
// (PrjNodeID), resultversions/ the earlier ones; review batches, audits and marks, signs, stamps and codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.DataInteraction
{
    /// <summary>audits/: an audit task of a user and the results attached to it.</summary>
    internal class AuditRecord
    {
        public string UserID { get; set; }
        public AuditListInfoDTO Audit { get; set; }
        public List<string> ResultIDs { get; set; } = new List<string>();
    }

    public static partial class ServerProjectData
    {
        static List<ResultDrawingDTO> Results()
        {
            return Store.All<ResultDrawingDTO>("results");
        }

        static ResultDrawingDTO Result(string id)
        {
            return Store.Get<ResultDrawingDTO>("results", id);
        }

        static ResultDrawingDTO PutResult(ResultDrawingDTO r)
        {
            return Store.Put("results", r.ID, r);
        }

        public static List<ResultDrawingDTO> GetResultDrawingInfoList(string folderID)
        {
            return Results().Where(r => r.PrjNodeID == folderID).ToList();
        }

        public static List<ResultDrawingDTO> GetFetchResultDrawingInfoList(string folderID, string nodeType)
        {
            return GetResultDrawingInfoList(folderID);
        }

        public static List<ResultDrawingDTO> GetResultHistoryVersionList(string id)
        {
            var r = Result(id);
            if (r == null) return new List<ResultDrawingDTO>();
            return Store.All<ResultDrawingDTO>("resultversions").Where(v => v.PrjNodeID == r.PrjNodeID && v.Code == r.Code).ToList();
        }

        public static List<ResultDrawingDTO> GetHomologousResultDwgDTO(string drawingID)
        {
            return Results().Where(r => r.DesignDrawingId == drawingID).ToList();
        }

        /// <summary>Records a result in the folder, linked to its design drawing's current version; a result of the same code there becomes an earlier version, and one without a version is the first.</summary>
        public static ResultDrawingDTO NewResultDrawingInfo(string folderID, ResultDrawingDTO dto)
        {
            var folder = Folder(folderID);
            if (folder == null || dto == null) return null;
            var r = Copy(dto);
            r.PrjNodeID = folderID;
            if (string.IsNullOrEmpty(r.PrjID)) r.PrjID = folder.PrjID;
            if (string.IsNullOrEmpty(r.DesignDrawingCurrentVersionID)) r.DesignDrawingCurrentVersionID = Drawing(r.DesignDrawingId)?.VersionID;
            var old = string.IsNullOrEmpty(r.Code) ? null : GetResultDrawingInfoList(folderID).FirstOrDefault(o => o.Code == r.Code);
            if (old != null)
            {
                Store.Put("resultversions", old.ID, old);
                Store.Delete("results", old.ID);
                r.Version = NextVersion(old.Version);
            }
            if (string.IsNullOrEmpty(r.Version)) r.Version = "1";
            r.ID = Store.NewId();
            r.IsNew = true;
            return PutResult(r);
        }

        static string NextVersion(string version)
        {
            int n;
            return int.TryParse(version, out n) ? (n + 1).ToString() : version;
        }

        static ResultDrawingDTO PutResultFile(string id, string localPath, Action<ResultDrawingDTO, string> set)
        {
            var r = Result(id);
            string fileID = r == null ? null : Store.PutFile(localPath);
            if (fileID == null) return null;
            set(r, fileID);
            return PutResult(r);
        }

        public static ResultDrawingDTO UploadResultMainDrawingInfo(string id, string localPath)
        {
            return PutResultFile(id, localPath, (r, f) =>
            {
                r.MainFileID = f;
                r.FileLength = Store.FileSize(f);
                r.Suffix = Path.GetExtension(Store.Local(localPath)).TrimStart('.');
            });
        }

        public static ResultDrawingDTO UploadResultXrefsDrawingInfo(string id, string localPath)
        {
            return PutResultFile(id, localPath, (r, f) => r.XrefsFileID = f);
        }

        public static ResultDrawingDTO UploadResultFontFilesInfo(string id, string localPath)
        {
            return PutResultFile(id, localPath, (r, f) => r.FontFileID = f);
        }

        /// <summary>The plot file of the result (PDF, PLT, DWF or TIFF): the result's PDFFileID names it.</summary>
        public static ResultDrawingDTO UploadResultPlotFilePdfInfo(string id, string localPath)
        {
            return PutResultFile(id, localPath, (r, f) => r.PDFFileID = f);
        }

        public static ResultDrawingDTO UploadResultPlotFilePltInfo(string id, string localPath)
        {
            return UploadResultPlotFilePdfInfo(id, localPath);
        }

        public static ResultDrawingDTO UploadResultPlotFileDwfInfo(string id, string localPath)
        {
            return UploadResultPlotFilePdfInfo(id, localPath);
        }

        public static ResultDrawingDTO UploadResultPlotFileTiffInfo(string id, string localPath)
        {
            return UploadResultPlotFilePdfInfo(id, localPath);
        }

        /// <summary>A result handed over to the folder (a fetch or share area). With IsNew set, an existing result of the
        /// same code is returned unchanged (IsNew false); otherwise that result takes the new file.</summary>
        public static ResultDrawingDTO NewFetchResultDrawingInfo(string folderID, string nodeType, string batchID, ResultDrawingDTO dto)
        {
            var old = GetResultDrawingInfoList(folderID).FirstOrDefault(o => o.Code == dto.Code);
            if (old == null) return NewResultDrawingInfo(folderID, dto);
            if (dto.IsNew)
            {
                old.IsNew = false;
                return old;
            }
            old.MainFileID = dto.MainFileID;
            old.Name = dto.Name;
            old.Suffix = dto.Suffix;
            old.FileLength = Store.FileSize(dto.MainFileID);
            return PutResult(old);
        }

        public static ResultDrawingDTO UpdateFetchResult(string id)
        {
            return Result(id);
        }

        public static ResultDrawingDTO NewSpiltResultDrawingInfo(string packageID, ResultDrawingDTO dto)
        {
            return NewResultDrawingInfo(packageID, dto);
        }

        /// <summary>Saves the split sheet's record in the package (a new record when the store has none of its id).</summary>
        public static ResultDrawingDTO UpdateSplitPrintFile(string packageID, ResultDrawingDTO dto)
        {
            if (dto == null || Result(dto.ID) == null) return NewResultDrawingInfo(packageID, dto);
            var r = Copy(dto);
            r.PrjNodeID = packageID;
            return PutResult(r);
        }

        /// <summary>A result that may be deleted gets the note to confirm; an unknown one gets none.</summary>
        public static string PreDeleteResult(string id)
        {
            var r = Result(id);
            if (r == null) return string.Empty;
            int marks = GetResultRevises(id).Count;
            return "成果\"" + r.Code + "\"将被删除" + (marks > 0 ? "（含" + marks + "条批注）" : "") + "。";
        }

        public static bool DeleteCreatInfToUri(string id, ref string message)
        {
            var r = Result(id);
            if (r == null || !Store.Delete("results", id))
            {
                message = "成果不存在！";
                return false;
            }
            foreach (var m in GetResultRevises(id)) Store.Delete("revises", m.ID);
            message = "成果\"" + r.Code + "\"已删除！";
            return true;
        }

        public static bool DeleteDrawing(string id)
        {
            return Store.Delete("results", id);
        }

        /// <summary>cancels/&lt;result id&gt;.json: the result is void since that time.</summary>
        public static bool CancleDrawing(string id)
        {
            if (Result(id) == null) return false;
            Store.Put("cancels", id, DateTime.Now);
            return true;
        }

        public static bool RevokeDrawing(string id)
        {
            return Store.Delete("cancels", id);
        }

        public static bool RevertQuickProcessProduct(string id)
        {
            var r = Result(id);
            if (r == null) return false;
            r.QuickChangeID = null;
            PutResult(r);
            return true;
        }

        /// <summary>batches/: results sent to a review (kind PreAudit or PreMeeting); returns the batch id.</summary>
        static string NewBatch(string kind, string folderID, string[] resultIDs)
        {
            if (Folder(folderID) == null || resultIDs == null || resultIDs.Length == 0) return null;
            string id = Store.NewId();
            Store.Put("batches", id, new Dictionary<string, object>
            {
                { "Kind", kind }, { "FolderID", folderID }, { "UserID", CurUserID },
                { "Time", DateTime.Now.ToString("yyyyMMddHHmmss") }, { "ResultIDs", resultIDs }
            });
            return id;
        }

        public static string ResultFileToPreAudit(string folderID, string[] resultIDs)
        {
            return NewBatch("PreAudit", folderID, resultIDs);
        }

        public static string ResultFileToPreMeeting(string folderID, string[] resultIDs)
        {
            return NewBatch("PreMeeting", folderID, resultIDs);
        }

        #region 校审

        public static List<AuditListInfoDTO> GetMyToDoAudits(string userID)
        {
            return Store.All<AuditRecord>("audits").Where(a => a.UserID == userID).Select(a => a.Audit).ToList();
        }

        public static bool AttachAudit(string auditID, string[] resultIDs)
        {
            var a = Store.Get<AuditRecord>("audits", auditID);
            if (a == null || resultIDs == null) return false;
            a.ResultIDs = a.ResultIDs.Union(resultIDs).ToList();
            Store.Put("audits", auditID, a);
            return true;
        }

        public static List<ResultDrawingDTO> GetAuditResultDrawings(string auditID, AuditType auditType)
        {
            var a = Store.Get<AuditRecord>("audits", auditID);
            if (a == null) return new List<ResultDrawingDTO>();
            return a.ResultIDs.Select(Result).Where(r => r != null).ToList();
        }

        static List<AuditMarkInfoDTO> Revises()
        {
            return Store.All<AuditMarkInfoDTO>("revises");
        }

        /// <summary>Records a mark on the result (DrawingID), numbered after the result's other marks.</summary>
        public static AuditMarkInfoDTO AddNewRevise(string resultID, string flowID, AuditMarkInfoDTO mark)
        {
            var r = Result(resultID);
            if (r == null || mark == null) return null;
            var m = Copy(mark);
            m.ID = Store.NewId();
            m.DrawingID = resultID;
            if (string.IsNullOrEmpty(m.DrawingCode)) m.DrawingCode = r.Code;
            if (string.IsNullOrEmpty(m.DrawingName)) m.DrawingName = r.Name;
            var marks = GetResultRevises(resultID);
            m.Index = (marks.Count == 0 ? 1 : marks.Max(IndexOf) + 1).ToString();
            return Store.Put("revises", m.ID, m);
        }

        static int IndexOf(AuditMarkInfoDTO mark)
        {
            int n;
            return int.TryParse(mark.Index, out n) ? n : 0;
        }

        public static bool DeleteRevise(string ownerID, string markID)
        {
            return Store.Delete("revises", markID);
        }

        public static bool UpdateRevise(string id, AuditMarkInfoDTO mark)
        {
            if (Store.Get<AuditMarkInfoDTO>("revises", id) == null || mark == null) return false;
            mark.ID = id;
            Store.Put("revises", id, mark);
            return true;
        }

        public static bool SynckRevise(List<AuditMarkInfoDTO> marks)
        {
            bool ok = true;
            foreach (var m in marks ?? new List<AuditMarkInfoDTO>()) ok &= UpdateRevise(m.ID, m);
            return ok;
        }

        public static List<AuditMarkInfoDTO> GetResultRevises(string resultID)
        {
            return Revises().Where(m => m.DrawingID == resultID).OrderBy(IndexOf).ToList();
        }

        /// <summary>The marks on the drawings of those codes (comma separated) in the major.</summary>
        public static List<AuditMarkInfoDTO> GetDrawingRevises(string majorID, string drawingCodes)
        {
            var codes = new HashSet<string>((drawingCodes ?? "").Split(','));
            return Revises().Where(m => codes.Contains(m.DrawingCode)).OrderBy(IndexOf).ToList();
        }

        #endregion

        #region 签字、图章、条码、二维码

        /// <summary>signs/: the sign records of the results (ProductID).</summary>
        public static List<AuditSignInfo> GetResultSignInfo(string[] resultIDs)
        {
            return Store.All<AuditSignInfo>("signs").Where(s => resultIDs.Contains(s.ProductID)).ToList();
        }

        /// <summary>stamps/: the stamps of the results (ProductID).</summary>
        public static List<StampInfoDTO> GetMainResultStampInfo(string[] resultIDs)
        {
            return Store.All<StampInfoDTO>("stamps").Where(s => resultIDs.Contains(s.ProductID)).ToList();
        }

        /// <summary>The bar code of each result is its code.</summary>
        public static List<string> GetResultBarCode(string[] resultIDs)
        {
            var list = resultIDs.Select(Result).ToList();
            return list.Contains(null) ? null : list.Select(r => r.Code).ToList();
        }

        /// <summary>images/signs/&lt;user id&gt;.*: copied into the folder; returns the local file.</summary>
        public static string DownloadSignImg(string userID, string localDir)
        {
            return Store.GetImage("signs", userID, localDir);
        }

        public static string DownloadStampImg(string stampID, string localDir)
        {
            return Store.GetImage("stamps", stampID, localDir);
        }

        public static string DownloadQRcodeImg(string resultID, string localDir)
        {
            return Store.GetImage("qrcodes", resultID, localDir);
        }

        #endregion
    }
}
