/*
 * Keeps process-wide in-memory lists of the projects, folders, design drawings, results and frame
 * data the current user has loaded. It answers lookups by ID, folder, branch and local file path.
 * Each Add replaces any entry with the same ID, or the same ID and branch for folders, so the
 * newest object wins. Path lookups compare normalized forms of the stored path and of the local
 * path that the FunctionTools helpers derive from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Common.Base.Tools
{
    /// <summary>
    /// 当前用户在本机的数据缓存：项目、目录、设计图纸、成果、图框；换用户时清空
    /// </summary>
    public static class CacheTool
    {
        /// <summary>
        /// The s_ lists are reachable only through the methods below; the m_ lists are public
        /// fields that callers may also change directly.
        /// </summary>
        static readonly List<ProjectInfoDTO> s_Projects = new List<ProjectInfoDTO>();
        static readonly List<KeyValuePair<BranchTypes, ProjectFolderDTO>> s_Folders = new List<KeyValuePair<BranchTypes, ProjectFolderDTO>>();
        static readonly List<DrawingInfoDTO> s_Drawings = new List<DrawingInfoDTO>();
        static readonly List<ResultDrawingDTO> s_Results = new List<ResultDrawingDTO>();
        static readonly List<ResultDrawingDTO> s_AuditResults = new List<ResultDrawingDTO>();
        static readonly HashSet<string> s_ExpandedMajors = new HashSet<string>();
        static readonly List<TreeNode> s_ResultNodes = new List<TreeNode>();

        public static List<TreeNode> m_FetchPackgeNodes = new List<TreeNode>();
        public static List<ProjectFolderDTO> m_UserAttendMajor = new List<ProjectFolderDTO>();
        public static List<FrameManageInfoDTO> m_FrameInfos = new List<FrameManageInfoDTO>();
        public static List<FrameManageTypeInfoDTO> m_FrameTypeInfos = new List<FrameManageTypeInfoDTO>();

        /// <summary>换用户：清空全部缓存</summary>
        public static void ClearByUserChange()
        {
            // Clear empties the existing list objects instead of replacing them, so a caller still
            // holding an m_ list sees it empty.
            s_Projects.Clear();
            s_Folders.Clear();
            s_Drawings.Clear();
            s_Results.Clear();
            s_AuditResults.Clear();
            s_ExpandedMajors.Clear();
            s_ResultNodes.Clear();
            m_FetchPackgeNodes.Clear();
            m_UserAttendMajor.Clear();
            m_FrameInfos.Clear();
            m_FrameTypeInfos.Clear();
        }

        /// <summary>路径比较用的形式：反斜杠、不重复分隔符、小写</summary>
        static string Norm(string path)
        {
            // Null or empty gives an empty string. Example: C:/Work//a.DWG with a trailing space
            // becomes c:\work\a.dwg.
            if (string.IsNullOrEmpty(path)) return string.Empty;
            string p = path.Replace('/', '\\');
            while (p.Contains("\\\\")) p = p.Replace("\\\\", "\\");
            return p.Trim().ToLowerInvariant();
        }

        static bool SamePath(string path, params string[] candidates)
        {
            string n = Norm(path);
            // An empty path never matches anything; null or empty candidates are skipped, so
            // callers can pass optional paths.
            return n.Length > 0 && candidates.Any(c => !string.IsNullOrEmpty(c) && Norm(c) == n);
        }

        #region 项目
        public static void ProjectAdd(ProjectInfoDTO project)
        {
            // Null is ignored; otherwise the cached entry with this ID is dropped first, so the
            // list keeps one object per ID.
            if (project == null) return;
            s_Projects.RemoveAll(p => p.ID == project.ID);
            s_Projects.Add(project);
        }

        public static ProjectInfoDTO GetAttendProject(string prjID)
        {
            return s_Projects.Find(p => p.ID == prjID);
        }

        /// <summary>打开的图纸（设计图或成果）所属项目的编码</summary>
        public static string GetPrjCode(string filePath)
        {
            // Design drawings are searched first, then results, then audit results; the PrjID of
            // the first hit is used.
            DrawingInfoDTO drawing = DrawingGetByFilePath(filePath);
            string prjID = drawing != null ? drawing.PrjID : null;
            // A drawing found with a null PrjID also falls through to the result lists.
            if (prjID == null)
            {
                ResultDrawingDTO result = ResultGetByFilePath(filePath) ?? AuditResultGetByFilePath(filePath);
                prjID = result != null ? result.PrjID : null;
            }
            ProjectInfoDTO project = prjID == null ? null : GetAttendProject(prjID);
            // Returns an empty string, not null, when the file or its project is not cached.
            return project == null ? string.Empty : project.Code;
        }
        #endregion

        #region 目录
        public static void FolderAdd(ProjectFolderDTO folder, BranchTypes branch)
        {
            if (folder == null) return;
            s_Folders.RemoveAll(f => f.Key == branch && f.Value.ID == folder.ID);
            s_Folders.Add(new KeyValuePair<BranchTypes, ProjectFolderDTO>(branch, folder));
        }

        public static ProjectFolderDTO FolderGet(string folderID, BranchTypes branch)
        {
            return s_Folders.Where(f => f.Key == branch && f.Value.ID == folderID).Select(f => f.Value).FirstOrDefault();
        }

        /// <summary>记下专业在某分区已展开（已读入图纸）</summary>
        public static void MajorExpAdd(string majorID, BranchTypes branch)
        {
            // The key is the branch name and the major ID joined by '|', e.g. Share and m1 give
            // Share|m1; a repeated key is ignored by the set.
            s_ExpandedMajors.Add(branch + "|" + majorID);
        }

        public static bool MajorExpGet(string majorID, BranchTypes branch)
        {
            return s_ExpandedMajors.Contains(branch + "|" + majorID);
        }
        #endregion

        #region 设计图纸
        public static void DrawingAdd(DrawingInfoDTO drawing)
        {
            if (drawing == null) return;
            s_Drawings.RemoveAll(d => d.ID == drawing.ID);
            s_Drawings.Add(drawing);
        }

        public static DrawingInfoDTO DrawingGet(string id)
        {
            return s_Drawings.Find(d => d.ID == id);
        }

        public static void DrawingDelete(string id)
        {
            s_Drawings.RemoveAll(d => d.ID == id);
        }

        public static void DrawingDelete(string folderID, string name, BranchTypes branch)
        {
            // The name match is exact and case-sensitive here, unlike DrawingGetByDrawingName.
            s_Drawings.RemoveAll(d => d.SelfFolderID == folderID && d.Name == name && d.Branch == branch);
        }

        /// <summary>目录中（某分区的）图纸</summary>
        public static List<DrawingInfoDTO> DrawingGetByFolderID(string folderID, BranchTypes branch)
        {
            // Returns a new list, so changing it leaves the cache alone, but its items are the
            // cached objects themselves.
            return s_Drawings.Where(d => d.SelfFolderID == folderID && d.Branch == branch).ToList();
        }

        public static void DrawingClear(string folderID, BranchTypes branch)
        {
            s_Drawings.RemoveAll(d => d.SelfFolderID == folderID && d.Branch == branch);
        }

        public static void DrawingClearByMajor(string majorID, BranchTypes branch)
        {
            // Does not touch s_ExpandedMajors, so MajorExpGet still reports the major as expanded
            // afterwards.
            s_Drawings.RemoveAll(d => d.MajorID == majorID && d.Branch == branch);
        }

        /// <summary>目录中名为 name（不含扩展名）的图纸（当前版本，不是历史版本）</summary>
        public static DrawingInfoDTO DrawingGetByDrawingName(string folderID, string name)
        {
            // Searches one folder across every branch and ignores case in the name. An entry
            // counts as current when VersionID is empty or equals its own ID, and the first match
            // in list order is returned.
            return s_Drawings.Find(d => d.SelfFolderID == folderID && string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(d.VersionID) || d.VersionID == d.ID));
        }

        /// <summary>按本地文件路径（全路径或协同设计目录下的相对路径）找图纸</summary>
        public static DrawingInfoDTO DrawingGetByFilePath(string filePath)
        {
            // Each drawing is tried against FilePath, its local form, the fetch-mapping path and
            // that path's local form. The last is computed only when a mapping path exists, and
            // the first matching drawing in list order wins.
            return s_Drawings.Find(d => SamePath(filePath, d.FilePath, FunctionTools.GetCoDesginLocalPath(d.FilePath),
                d._MappingFetchDrawingPath, string.IsNullOrEmpty(d._MappingFetchDrawingPath) ? null : FunctionTools.GetCoDesginLocalPath(d._MappingFetchDrawingPath)));
        }

        /// <summary>专业下编码为 专业编码-IMP-序号 的图纸中序号最大的（导入图纸的自动编码）</summary>
        public static DrawingInfoDTO DrawingGetByIMPCode(ProjectFolderDTO major)
        {
            // Requires a non-null major; Code S gives the prefix S-IMP-, matched without regard to
            // case.
            string prefix = major.Code + "-IMP-";
            DrawingInfoDTO last = null;
            int lastNo = -1;
            foreach (DrawingInfoDTO d in s_Drawings)
            {
                int no;
                if (d.Code == null || !d.Code.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                // A drawing counts when either its MajorID or its MajorCode matches the major.
                if (d.MajorID != major.ID && d.MajorCode != major.Code) continue;
                // Only suffixes that int.TryParse accepts count: among S-IMP-3, S-IMP-12 and
                // S-IMP-x, 12 wins and x is skipped. On a tie the earlier drawing stays, since the
                // test is strict.
                if (int.TryParse(d.Code.Substring(prefix.Length), out no) && no > lastNo)
                {
                    last = d;
                    lastNo = no;
                }
            }
            return last;
        }
        #endregion

        #region 成果
        public static void ResultAdd(ResultDrawingDTO result)
        {
            if (result == null) return;
            s_Results.RemoveAll(r => r.ID == result.ID);
            s_Results.Add(result);
        }

        public static void ResultDelete(string id)
        {
            s_Results.RemoveAll(r => r.ID == id);
        }

        /// <summary>按本地文件路径（全路径或成果目录下的相对路径）找成果</summary>
        public static ResultDrawingDTO ResultGetByFilePath(string filePath)
        {
            // Matches the stored FilePath or its local form from FunctionTools.GetResultLocalPath;
            // the first match in list order wins.
            return s_Results.Find(r => SamePath(filePath, r.FilePath, FunctionTools.GetResultLocalPath(r.FilePath)));
        }

        public static void ResultNodeAdd(TreeNode node)
        {
            // Contains compares node references, so each node is added once.
            if (node != null && !s_ResultNodes.Contains(node)) s_ResultNodes.Add(node);
        }

        /// <summary>打开审阅的成果（FilePath 为其本地文件）</summary>
        public static void AuditResultAdd(ResultDrawingDTO result)
        {
            if (result == null) return;
            s_AuditResults.RemoveAll(r => r.ID == result.ID);
            s_AuditResults.Add(result);
        }

        public static ResultDrawingDTO AuditResultGetByFilePath(string filePath)
        {
            return s_AuditResults.Find(r => SamePath(filePath, r.FilePath, FunctionTools.GetResultLocalPath(r.FilePath)));
        }
        #endregion

        #region 图框
        public static void CacheFrameTypeInfo(FrameManageTypeInfoDTO info)
        {
            // Replaces any entry with the same ID, as CacheFrameInfo does for templates.
            m_FrameTypeInfos.RemoveAll(i => i.ID == info.ID);
            m_FrameTypeInfos.Add(info);
        }

        public static void CacheFrameInfo(FrameManageInfoDTO info)
        {
            m_FrameInfos.RemoveAll(i => i.ID == info.ID);
            m_FrameInfos.Add(info);
        }
        #endregion
    }
}
