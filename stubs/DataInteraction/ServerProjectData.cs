// Stand-in for the collaboration platform server (MelleRia.Cad.DataInteraction.ServerProjectData): each
// call does its plain work on the store folder (see Store.cs). This part: sign-in, users, projects, the
// project folder trees and the records that hang on them (messages, plans, materials, common tables, logs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.DataInteraction
{
    /// <summary>A store record that belongs to another record or user (OwnerID).</summary>
    internal class Owned<T>
    {
        public string OwnerID { get; set; }
        public T Item { get; set; }
    }

    public static partial class ServerProjectData
    {
        static T Copy<T>(T item)
        {
            return Store.FromJson<T>(Store.ToJson(item));
        }

        static string CurUserID
        {
            get { return GlobalData.CurUserDTO == null ? null : GlobalData.CurUserDTO.ID; }
        }

        static string CurUserName
        {
            get { return GlobalData.CurUserDTO == null ? null : GlobalData.CurUserDTO.UserName; }
        }

        #region 用户

        /// <summary>Checks the account and password against the store's users; the match becomes the current user.</summary>
        public static UserDTO UserLoginToServer(string account, string password)
        {
            UserDTO user = Store.All<UserDTO>("users").FirstOrDefault(u => u.Account == account && u.Password == password);
            if (user == null)
            {
                MessageBox.Show("用户名或密码错误！", "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            user.JWTToken = Store.NewId();
            user.FileStoreUrl = Store.Root;
            GlobalData.CurUserDTO = user;
            return user;
        }

        /// <summary>members/&lt;project id&gt;.json: the project's members by major code.</summary>
        public static List<ProjectMember> GetUsersInMajor(string prjID, string majorCode)
        {
            var members = Store.Get<Dictionary<string, List<ProjectMember>>>("members", prjID);
            List<ProjectMember> list;
            return members != null && majorCode != null && members.TryGetValue(majorCode, out list) ? list : new List<ProjectMember>();
        }

        /// <summary>messages/: {"UserID", "Time" (yyyyMMddHHmmss), "Content"}; those to the current user (or to all) after the time.</summary>
        public static List<Dictionary<string, object>> GetMessages(string queryTime)
        {
            return Store.All<Dictionary<string, object>>("messages")
                .Where(m => !m.ContainsKey("UserID") || Convert.ToString(m["UserID"]) == CurUserID)
                .Where(m => string.CompareOrdinal(m.ContainsKey("Time") ? Convert.ToString(m["Time"]) : "", queryTime ?? "") > 0)
                .OrderBy(m => Convert.ToString(m["Time"]), StringComparer.Ordinal).ToList();
        }

        public static bool AddLoggerRecord(LoggerDTO dto)
        {
            Store.Put("logs", Store.NewId(), dto);
            return true;
        }

        /// <summary>comments/&lt;account&gt;.json: the user's common table rows.</summary>
        public static List<CommonDTO> GetCommentInfos(string account)
        {
            return Store.Get<List<CommonDTO>>("comments", account) ?? new List<CommonDTO>();
        }

        public static bool DeleteCommentInfos(string account)
        {
            return Store.Delete("comments", account);
        }

        #endregion

        #region 项目

        public static ProjectInfoDTO GetFullProjectInfo(string prjID)
        {
            return Store.Get<ProjectInfoDTO>("projects", prjID);
        }

        /// <summary>focus/&lt;user id&gt;.json: the ids of the projects the user follows; the last one set is the current one.</summary>
        public static List<ProjectInfoDTO> GetUserFocusProjectInfo()
        {
            var ids = Store.Get<List<string>>("focus", CurUserID) ?? new List<string>();
            return ids.Select(id => GetFullProjectInfo(id)).Where(p => p != null).ToList();
        }

        public static bool SetUserFocusProjectToUri(string prjID)
        {
            if (GetFullProjectInfo(prjID) == null || CurUserID == null) return false;
            var ids = Store.Get<List<string>>("focus", CurUserID) ?? new List<string>();
            ids.Remove(prjID);
            ids.Add(prjID);
            Store.Put("focus", CurUserID, ids);
            return true;
        }

        /// <summary>The project's folder tree, as a flat list (ParentID links).</summary>
        public static List<ProjectFolderDTO> GetSubProjectInfoList(string prjID)
        {
            if (GetFullProjectInfo(prjID) == null) return null;
            return Folders().Where(f => f.PrjID == prjID).ToList();
        }

        static List<ProjectFolderDTO> Folders()
        {
            return Store.All<ProjectFolderDTO>("folders");
        }

        static ProjectFolderDTO Folder(string id)
        {
            return Store.Get<ProjectFolderDTO>("folders", id);
        }

        static List<ProjectFolderDTO> ChildFolders(string prjID, string folderID)
        {
            return Folders().Where(f => f.ParentID == folderID && (string.IsNullOrEmpty(prjID) || f.PrjID == prjID)).ToList();
        }

        public static List<ProjectFolderDTO> GetPackageInfoList(string prjID, string folderID)
        {
            return ChildFolders(prjID, folderID);
        }

        public static List<ProjectFolderDTO> GetFetchAreaPackage(string prjID, string folderID)
        {
            return ChildFolders(prjID, folderID);
        }

        /// <summary>The folders holding the results already made from the drawing.</summary>
        public static List<ProjectFolderDTO> GetResultFolders(string prjID, string drawingID)
        {
            var ids = Results().Where(r => r.DesignDrawingId == drawingID && r.PrjID == prjID).Select(r => r.PrjNodeID).Distinct();
            return ids.Select(Folder).Where(f => f != null).ToList();
        }

        /// <summary>The drawing's folder and its parents, innermost first.</summary>
        public static List<ProjectFolderDTO> GetDrawingFolderPos(string drawingID)
        {
            var drawing = Drawing(drawingID) ?? Store.All<DrawingInfoDTO>("drawingversions").FirstOrDefault(d => d.ID == drawingID);
            var list = new List<ProjectFolderDTO>();
            for (var f = drawing == null ? null : Folder(drawing.SelfFolderID); f != null && list.Count < 100; f = Folder(f.ParentID))
                list.Add(f);
            return list;
        }

        public static CoFolderDTO NewSelfFolderInfoToUri(string parentID, CoFolderDTO folder, BranchTypes branch)
        {
            var parent = Folder(parentID);
            if (parent == null || folder == null) return null;
            folder = Copy(folder);
            folder.ID = Store.NewId();
            folder.ParentID = parentID;
            folder.StrDirPath = parent.StrDirPath + "\\" + folder.Name;
            folder.BranchType = AreaOf(parentID);
            if (string.IsNullOrEmpty(folder.PrjID)) folder.PrjID = parent.PrjID;
            Store.Put<ProjectFolderDTO>("folders", folder.ID, folder);
            return folder;
        }

        /// <summary>Renames the folder; the folders listed in ids (comma separated) take the new path prefix.</summary>
        public static bool UpdateSelfFolderInfo(string id, string ids, CoFolderDTO folder)
        {
            var old = Folder(id);
            if (old == null || folder == null) return false;
            foreach (string subID in (ids ?? "").Split(',').Where(s => s.Length > 0 && s != id))
            {
                var sub = Folder(subID);
                if (sub == null || sub.StrDirPath == null || !sub.StrDirPath.StartsWith(old.StrDirPath + "\\")) continue;
                sub.StrDirPath = folder.StrDirPath + sub.StrDirPath.Substring(old.StrDirPath.Length);
                Store.Put("folders", sub.ID, sub);
            }
            folder.ID = id;
            Store.Put<ProjectFolderDTO>("folders", id, folder);
            return true;
        }

        public static bool DeleteSelfFolderInfo(string id)
        {
            if (Folder(id) == null) return false;
            foreach (var sub in Folders().Where(f => f.ParentID == id)) DeleteSelfFolderInfo(sub.ID);
            return Store.Delete("folders", id);
        }

        /// <summary>The unit (monomer) folders of the folder's project.</summary>
        public static List<string> GetMonomerNameList(string folderID)
        {
            var folder = Folder(folderID);
            if (folder == null) return new List<string>();
            return Folders().Where(f => f.PrjID == folder.PrjID && (f.NodeType == NodeTypes.MonomerFolder || f.NodeType == NodeTypes.monomerFolder))
                .Select(f => f.Name).ToList();
        }

        /// <summary>fetchplans/: the project's fetch plans (OwnerID = project id).</summary>
        public static List<ProjectFetchPlanDTO> GetFetchPlans(string prjID)
        {
            return Store.All<Owned<ProjectFetchPlanDTO>>("fetchplans").Where(o => o.OwnerID == prjID).Select(o => o.Item).ToList();
        }

        /// <summary>materials/&lt;project id&gt;_&lt;major id&gt;.json: the major's material list.</summary>
        public static List<MaterialDTO> GetMaterialCatalogInfos(string prjID, string majorID)
        {
            return Store.Get<List<MaterialDTO>>("materials", prjID + "_" + majorID) ?? new List<MaterialDTO>();
        }

        public static List<MaterialDTO> GetMaterialCatalogInfosNoCode(string prjID, string majorID)
        {
            return GetMaterialCatalogInfos(prjID, majorID).Where(m => string.IsNullOrEmpty(m.Code)).ToList();
        }

        public static List<MaterialDTO> GetMaterialCatalogInfosTest()
        {
            return Store.All<List<MaterialDTO>>("materials").SelectMany(l => l).ToList();
        }

        /// <summary>The platform keeps no change rules here: an existing folder passes.</summary>
        public static string DesignChangeApplyValidate(string folderID)
        {
            return Folder(folderID) == null ? null : TaskWorkChangeState.Passed + ";";
        }

        public static string DesignChangeNoticeApplyValidate(string folderID)
        {
            return Folder(folderID) == null ? "目录不存在！" : string.Empty;
        }

        #endregion
    }
}
