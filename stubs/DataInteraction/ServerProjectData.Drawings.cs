// Stand-in for the collaboration platform server (MelleRia.Cad.DataInteraction.ServerProjectData), the
// design drawings: drawings/ holds each drawing's current version (ID == VersionID), drawingversions/ the
// earlier ones (VersionID = the drawing's ID); their files are in the store's file store (see Store.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.DataInteraction
{
    public static partial class ServerProjectData
    {
        static List<DrawingInfoDTO> Drawings()
        {
            return Store.All<DrawingInfoDTO>("drawings");
        }

        /// <summary>The drawing's current version, or the earlier version of that id.</summary>
        static DrawingInfoDTO Drawing(string id)
        {
            var d = Store.Get<DrawingInfoDTO>("drawings", id) ?? Store.Get<DrawingInfoDTO>("drawingversions", id);
            if (d == null) return null;
            d.IsComplete = true;
            if (string.IsNullOrEmpty(d.FilePath)) d.FilePath = VersionPath(d);
            return d;
        }

        /// <summary>The drawing's path in the project tree: its folder's path and its file name, an earlier version's name ending in _version.</summary>
        static string VersionPath(DrawingInfoDTO d)
        {
            ProjectFolderDTO folder = Folder(d.SelfFolderID);
            if (folder == null) return null;
            return folder.StrDirPath + "\\" + d.Name + (d.ID == d.VersionID ? "" : "_" + d.Version) + ".dwg";
        }

        /// <summary>The branch of the area (the nearest BranchInfoDTO) that holds the folder.</summary>
        static BranchTypes AreaOf(string folderID)
        {
            for (var f = Folder(folderID); f != null; f = Folder(f.ParentID))
                if (f is BranchInfoDTO) return ((BranchInfoDTO)f).BranchType;
            return BranchTypes.NULL;
        }

        static DrawingInfoDTO PutDrawing(DrawingInfoDTO d)
        {
            return Store.Put("drawings", d.ID, d);
        }

        public static DrawingInfoDTO GetFullDrawingInfoFromUri(string id)
        {
            return Drawing(id);
        }

        /// <summary>The folder's drawings: each current version (ID == VersionID), then the earlier versions.</summary>
        public static List<DrawingInfoDTO> GetDesignDrawingInfoList(string folderID)
        {
            return Drawings().Concat(Store.All<DrawingInfoDTO>("drawingversions").OrderBy(d => d.Version))
                .Where(d => d.SelfFolderID == folderID).ToList();
        }

        public static List<DrawingInfoDTO> GetHistoryVersionDrawingInfoList(string id)
        {
            return Store.All<DrawingInfoDTO>("drawingversions").Where(d => d.VersionID == id).OrderBy(d => d.Version).ToList();
        }

        /// <summary>The drawing of that name and branch in the folder (its current, highest version), or null.</summary>
        public static DrawingInfoDTO GetHighVersionDrawingInfo(string folderID, string name, BranchTypes branch)
        {
            return Drawings().Where(d => d.SelfFolderID == folderID && d.Name == name && d.Branch == branch)
                .OrderByDescending(d => d.Version).FirstOrDefault();
        }

        /// <summary>The next free drawing number of the folder: its code and a three-digit serial.</summary>
        public static string NewDrawingNO(string folderID)
        {
            var folder = Folder(folderID);
            if (folder == null) return null;
            var codes = new HashSet<string>(Drawings().Select(d => d.Code));
            int n = Drawings().Count(d => d.SelfFolderID == folderID);
            string code;
            do code = folder.Code + "-" + (++n).ToString().PadLeft(3, '0'); while (codes.Contains(code));
            return code;
        }

        /// <summary>Records a new drawing (without its file yet) in the folder; without a file type it takes its path's extension.</summary>
        public static DrawingInfoDTO NewDrawingInfoToUri(string folderID, DrawingInfoDTO dto)
        {
            var folder = Folder(folderID);
            if (folder == null || dto == null) return null;
            var d = Copy(dto);
            d.ID = d.VersionID = Store.NewId();
            d.SelfFolderID = folderID;
            d.Branch = AreaOf(folderID);
            if (string.IsNullOrEmpty(d.PrjID)) d.PrjID = folder.PrjID;
            if (string.IsNullOrEmpty(d.FileType)) d.FileType = Path.GetExtension(d.FilePath ?? "").TrimStart('.');
            if (string.IsNullOrEmpty(d.Creator)) d.Creator = CurUserName;
            if (string.IsNullOrEmpty(d.DesignerID)) { d.DesignerID = CurUserID; d.Designer = CurUserName; }
            d.CreateDate = d.UpdateTime = DateTime.Now;
            d.FileID = null;
            d.IsComplete = true;
            return PutDrawing(d);
        }

        /// <summary>Copies the file into the store as the drawing's file; an earlier file is kept as a version.</summary>
        public static DrawingInfoDTO UploadDrawingInfoToUri(string id, string localPath)
        {
            return Upload(id, localPath, 1);
        }

        /// <summary>The upload: the first file of a drawing is the version given, each later one the next.</summary>
        static DrawingInfoDTO Upload(string id, string localPath, int firstVersion)
        {
            var d = Drawing(id);
            string fileID = d == null ? null : Store.PutFile(localPath);
            if (fileID == null) return null;
            if (!string.IsNullOrEmpty(d.FileID))
            {
                var old = Copy(d);
                old.ID = Store.NewId();
                old.VersionID = d.ID;
                old.FilePath = VersionPath(old);
                old.IsComplete = true;
                Store.Put("drawingversions", old.ID, old);
                d.Version++;
            }
            else d.Version = firstVersion;
            d.FileID = fileID;
            d.Size = Store.FileSize(fileID);
            d.UpdateTime = DateTime.Now;
            return PutDrawing(d);
        }

        /// <summary>Puts a copy of the design drawing (id) into the fetch folder under the name and code given:
        /// a new version of the drawing of that name there, or a new fetch drawing.</summary>
        public static DrawingInfoDTO UploadDrawingInfoToUri(string id, string folderID, string localPath, string name, string code,
            string remark, string xrefInfoJson, string fetchMode)
        {
            var src = Drawing(id);
            var folder = Folder(folderID);
            if (src == null || folder == null || !File.Exists(Store.Local(localPath))) return null;
            var d = GetHighVersionDrawingInfo(folderID, name, BranchTypes.Fetch);
            if (d == null)
            {
                d = Copy(src);
                d.Name = name;
                d.Code = code;
                d.Branch = BranchTypes.Fetch;
                d.Version = 0;
                d.FileID = null;
                d.Useds = new List<XrefDrawingDTO>();
                d = NewDrawingInfoToUri(folderID, d);
            }
            if (!string.IsNullOrEmpty(remark)) d.Remark = remark;
            if (!string.IsNullOrEmpty(xrefInfoJson)) d.XrefInfoJson = xrefInfoJson;
            PutDrawing(d);
            // fetch copies count from 0: the palette names the first local copy <name>_0.dwg
            return Upload(d.ID, localPath, 0);
        }

        public static bool UpdateDrawingInfoToUri(string id, DrawingInfoDTO dto)
        {
            var d = Drawing(id);
            if (d == null || dto == null) return false;
            var n = Copy(dto);
            n.ID = n.VersionID = id;
            n.FileID = d.FileID;
            n.Version = d.Version;
            n.UpdateTime = DateTime.Now;
            PutDrawing(n);
            foreach (var v in GetHistoryVersionDrawingInfoList(id).Where(v => v.SelfFolderID != n.SelfFolderID))
            {
                v.SelfFolderID = n.SelfFolderID;
                Store.Put("drawingversions", v.ID, v);
            }
            return true;
        }

        public static bool DeleteDrawingInfoToUri(string id)
        {
            foreach (var v in GetHistoryVersionDrawingInfoList(id)) Store.Delete("drawingversions", v.ID);
            return Store.Delete("drawings", id);
        }

        public static bool UploadDrawingRemark(string id, string remark, string xrefInfoJson)
        {
            var d = Drawing(id);
            if (d == null) return false;
            d.Remark = remark;
            d.XrefInfoJson = xrefInfoJson;
            PutDrawing(d);
            return true;
        }

        /// <summary>Marks the drawing's current version as the one submitted.</summary>
        public static bool NewVersionOriginalDrawing(string id)
        {
            var d = Drawing(id);
            if (d == null) return false;
            d.IsSubmitVersion = "是";
            PutDrawing(d);
            return true;
        }

        static XrefDrawingDTO XrefOf(DrawingInfoDTO d)
        {
            return new XrefDrawingDTO
            {
                ID = d.ID, Name = d.Name, Branch = d.Branch, Major = d.Major, MajorCode = d.MajorCode,
                MajorID = d.MajorID, UpdateTime = d.UpdateTime, Version = d.Version
            };
        }

        /// <summary>Records the drawings the drawing references; each referenced drawing lists it among its users.</summary>
        public static List<XrefDrawingDTO> AppendXrefs(string id, List<XrefDrawingDTO> xrefs)
        {
            var d = Drawing(id);
            if (d == null) return null;
            d.XRefs = xrefs ?? new List<XrefDrawingDTO>();
            PutDrawing(d);
            foreach (var x in d.XRefs)
            {
                var used = Drawing(x.ID);
                if (used == null) continue;
                if (used.Useds == null) used.Useds = new List<XrefDrawingDTO>();
                used.Useds.RemoveAll(u => u.ID == id);
                used.Useds.Add(XrefOf(d));
                PutDrawing(used);
            }
            return d.XRefs;
        }

        /// <summary>True when a drawing in the folders (ids, comma separated) is referenced by other drawings.</summary>
        public static bool CheckDrawingsUsed(string folderID, string ids)
        {
            var folders = new HashSet<string>((ids ?? "").Split(',')) { folderID };
            return Drawings().Any(d => folders.Contains(d.SelfFolderID) && d.Useds != null && d.Useds.Count > 0);
        }

        /// <summary>Removes the drawing from the references of the drawings that use it.</summary>
        public static bool ClearDrawingUseds(string id)
        {
            var d = Drawing(id);
            if (d == null) return false;
            foreach (var u in d.Useds ?? new List<XrefDrawingDTO>())
            {
                var user = Drawing(u.ID);
                if (user == null || user.XRefs == null) continue;
                user.XRefs.RemoveAll(x => x.ID == id);
                PutDrawing(user);
            }
            d.Useds = new List<XrefDrawingDTO>();
            PutDrawing(d);
            return true;
        }

        public static bool DownloadDrawingFromUri(string fileID, string localPath)
        {
            return Store.GetFile(fileID, localPath);
        }

        public static bool DownloadFile(string fileID, string localPath)
        {
            return Store.GetFile(fileID, localPath);
        }

        /// <summary>shares/: the files handed to the share area as one batch; returns the batch id.</summary>
        public static string FetchFileToShareArea(string majorID, List<Dictionary<string, string>> files, ShareInfoSourceType sourceType)
        {
            if (files == null || files.Count == 0) return null;
            string id = Store.NewId();
            Store.Put("shares", id, new Dictionary<string, object>
            {
                { "ID", id }, { "MajorID", majorID }, { "SourceType", sourceType.ToString() }, { "UserID", CurUserID },
                { "Time", DateTime.Now.ToString("yyyyMMddHHmmss") }, { "Files", files }
            });
            return id;
        }

        class ShareBatch
        {
            public string ID { get; set; }
            public string MajorID { get; set; }
            public string SourceType { get; set; }
            public string UserID { get; set; }
            public string Time { get; set; }
            public List<Dictionary<string, string>> Files { get; set; }
        }

        /// <summary>The share area of the project: its batches of the source type, oldest first, each a node
        /// (Type 节点, Code its time, FormID its id) followed by its files (Type 文件, ParentID the batch).</summary>
        public static List<ShareInfoDTO> GetShareInfoList(string prjID, ShareInfoSourceType sourceType)
        {
            var list = new List<ShareInfoDTO>();
            foreach (var batch in Store.All<ShareBatch>("shares").Where(b => b.SourceType == sourceType.ToString()).OrderBy(b => b.Time, StringComparer.Ordinal))
            {
                var major = Folder(batch.MajorID);
                if (major == null || major.PrjID != prjID) continue;
                var user = Store.Get<UserDTO>("users", batch.UserID);
                DateTime time;
                list.Add(new ShareInfoDTO
                {
                    ID = batch.ID, Type = "节点", Code = batch.Time, FormID = batch.ID,
                    Name = major.Name + " " + (user == null ? "" : user.UserName) + " " + (DateTime.TryParseExact(batch.Time, "yyyyMMddHHmmss",
                        System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time) ? time.ToString("yyyy-MM-dd HH:mm:ss") : batch.Time)
                });
                int n = 0;
                foreach (var file in batch.Files ?? new List<Dictionary<string, string>>())
                {
                    string value;
                    list.Add(new ShareInfoDTO
                    {
                        ID = batch.ID + "-" + ++n, Type = "文件", Suffix = "dwg", FormID = batch.ID, ParentID = batch.ID,
                        Code = file.TryGetValue("Code", out value) ? value : null,
                        Name = file.TryGetValue("Name", out value) ? value : null,
                        MainFileID = file.TryGetValue("FileID", out value) ? value : null
                    });
                }
            }
            return list;
        }
    }
}
