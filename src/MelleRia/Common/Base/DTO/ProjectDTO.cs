/*
 * Carriers for the signed-in user and the project tree: projects, folder nodes, branch nodes and
 * personal folders, fetch plans, library and share-area items, a generic table row and a log
 * entry. ProjectFolderDTO is the base of BranchInfoDTO, which adds the data branch and is itself
 * the base of CoFolderDTO. A personal folder can therefore go wherever a folder node is expected,
 * such as the folder cache.
 */
using System;

namespace MelleRia.Common.Base.DTO
{
    /// <summary>登录用户</summary>
    public class UserDTO
    {
        public string ID { get; set; }
        public string Account { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>访问令牌及其在地址中的参数名</summary>
        public string JWTToken { get; set; }
        public string JWTTokenKey { get; set; }
        public string FileStoreUrl { get; set; }
    }

    /// <summary>项目信息</summary>
    public class ProjectInfoDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        /// <summary>常规 / 综合</summary>
        public string ProjectType { get; set; }
        public bool IsDesignChange { get; set; }
    }

    /// <summary>项目树上的目录节点（子项、专业、目录、成果包…）</summary>
    public class ProjectFolderDTO
    {
        public string ID { get; set; }
        /// <summary>
        /// The tree's shape lives only in these ParentID links; a node holds no list of children.
        /// </summary>
        public string ParentID { get; set; }
        public string PrjID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// NodeType defaults to Empty and NodeState to NotStart when not set.
        /// </summary>
        public NodeTypes NodeType { get; set; }
        public NodeState NodeState { get; set; }
        public string StrDirPath { get; set; }
        public bool IsOwner { get; set; }
        public string CoopPlanID { get; set; }
    }

    /// <summary>个人（自建）目录；其所在数据分区为 BranchType</summary>
    public class CoFolderDTO : BranchInfoDTO
    {
        public string Major { get; set; }
        public string MajorCode { get; set; }
        /// <summary>
        /// A plain int with no range enforced here.
        /// </summary>
        public int FolderTier { get; set; }

        public object Clone()
        {
            // Shallow copy; every member, inherited ones included, is a string, enum, bool or int,
            // so the copy shares nothing that can change.
            return MemberwiseClone();
        }
    }

    /// <summary>专业下的数据分区节点</summary>
    public class BranchInfoDTO : ProjectFolderDTO
    {
        /// <summary>
        /// Defaults to BranchTypes.NULL, value 0, when not set.
        /// </summary>
        public BranchTypes BranchType { get; set; }
    }

    /// <summary>提资计划</summary>
    public class ProjectFetchPlanDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Major { get; set; }
        public BranchTypes Branch { get; set; }
    }

    /// <summary>资料库目录</summary>
    public class DocResFolderDTO
    {
        public NodeTypes NodeType { get; set; }
    }

    /// <summary>资料库文件</summary>
    public class DocResItemDTO
    {
        public string FileID { get; set; }
        public string FilePath { get; set; }
        public string Suffix { get; set; }
    }

    /// <summary>共享区的节点或文件</summary>
    public class ShareInfoDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Suffix { get; set; }
        /// <summary>节点 / 文件</summary>
        public string Type { get; set; }
        public string DirPath { get; set; }
        public string MainFileID { get; set; }
        public string FormID { get; set; }
        /// <summary>文件所在节点的ID</summary>
        public string ParentID { get; set; }
    }

    /// <summary>通用表的一行</summary>
    public class CommonDTO
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>操作日志</summary>
    public class LoggerDTO
    {
        public string Code { get; set; }
        public string FileID { get; set; }
    }
}
