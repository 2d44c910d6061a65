/*
 * Carries a design drawing as it is cached and passed around: identity and version, data branch,
 * project and folder placement, local file, and the drawings it references or is referenced by.
 * Clone detaches the two reference lists so they can be edited on the copy alone.
 */
using System;
using System.Collections.Generic;

namespace MelleRia.Common.Base.DTO
{
    /// <summary>
    /// 设计图纸信息
    /// </summary>
    public class DrawingInfoDTO
    {
        public string ID { get; set; }
        public string VersionID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int Version { get; set; }
        public BranchTypes Branch { get; set; }
        public string PrjID { get; set; }
        public string PrjNodeID { get; set; }
        public string SelfFolderID { get; set; }
        public string Major { get; set; }
        public string MajorCode { get; set; }
        public string MajorID { get; set; }
        public string FileID { get; set; }
        public string FilePath { get; set; }
        public string FileType { get; set; }
        public long Size { get; set; }
        public string Creator { get; set; }
        public string Designer { get; set; }
        public string DesignerID { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateTime { get; set; }
        public string Remark { get; set; }
        public bool IsComplete { get; set; }
        public bool IsAuditTodo { get; set; }
        public string IsSubmitVersion { get; set; }
        /// <summary>
        /// Serialized text kept beside the XRefs list; this type does not convert between the two.
        /// </summary>
        public string XrefInfoJson { get; set; }
        public List<XrefDrawingDTO> XRefs { get; set; } = new List<XrefDrawingDTO>();
        public List<XrefDrawingDTO> Useds { get; set; } = new List<XrefDrawingDTO>();
        /// <summary>提资区映射图纸的本地路径</summary>
        public string _MappingFetchDrawingPath { get; set; }
        /// <summary>提资区映射图纸所在目录</summary>
        public string _MappingFetchFolderID { get; set; }

        public object Clone()
        {
            // MemberwiseClone copies the scalar members; the lists are then replaced because the
            // shallow copy would still point at the source's lists.
            var copy = (DrawingInfoDTO)MemberwiseClone();
            // A null list stays null; otherwise the new list holds the same XrefDrawingDTO
            // objects, so editing an entry still shows in both copies.
            copy.XRefs = XRefs == null ? null : new List<XrefDrawingDTO>(XRefs);
            copy.Useds = Useds == null ? null : new List<XrefDrawingDTO>(Useds);
            return copy;
        }
    }

    /// <summary>
    /// 图纸的参照（或被引用）图纸
    /// </summary>
    public class XrefDrawingDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
        public BranchTypes Branch { get; set; }
        public string Major { get; set; }
        public string MajorCode { get; set; }
        public string MajorID { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}

namespace MelleRia.Common.Base.Common
{
}
