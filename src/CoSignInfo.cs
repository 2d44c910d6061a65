using System;
using System.Collections.Generic;
using MelleRia.Cad.Common;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.PlugIn
{
    #region 图元信息
    /// <summary>
    /// 签名属性信息类
    /// </summary>
    public class SignAttInfo
    {
        /// <summary>
        /// Signature data for one role, without a signature image.
        /// </summary>
        public string RoleName;                     //角色名称
        public string RoleDes;                       //角色描述
        public string UserName;                      //签名人
        public string UserID;                        //签名人Code
        public string Date;                          //时间
    }
    /// <summary>
    /// 签名信息类
    /// </summary>
    public class SignInfo
    {
        public string RoleName;                     //角色名称
        public string RoleDes;                       //角色描述
        public string UserName;                      //签名人
        public string UserID;                        //签名人Code
        /// <summary>
        /// Same fields as SignAttInfo plus the signature type and the local file path of the image.
        /// </summary>
        public SignType Type;                        //签名类型
        public string LocalPath;                     //签名本地存储路径
        public string Date;                          //时间
    }
    /// <summary>
    /// 会签信息类
    /// </summary>
    public class CoSignInfo
    {
        /// <summary>
        /// Countersign record for one drawing; RoleDes here holds the countersign opinion rather
        /// than a role description.
        /// </summary>
        public string DrawingCode;                   //图号
        public string RoleDes;                       //会签意见
        public string RoleName;                      //会签角色名
        public string UserName;                      //会签人
        public string UserID;                        //会签人ID
        public SignType Type;                        //签名类型
        public string LocalPath;                     //签名本地存储路径
        public string Date;                          //时间
        public string Major;                         //专业
    }

    /// <summary>
    /// 二维码信息类
    /// </summary>
    public class QRCodeInfo
    {
        public string Code;                          //二维码
        public string ChildResultId;                 //图号ID
        public string Name;                          //图号名称
        /// <summary>
        /// Local file where the QR code image for one drawing is stored.
        /// </summary>
        public string LocalPath;                     //二维码存储路径
    }
    #endregion
    #region 配置信息
    /// <summary>
    /// 图章信息类
    /// </summary>
    public class StampInfo
    {
        public string Name;                          //图章名称(图标名称，签名角色)
        public SignType Type;                        //图章类型
        public string LocalPath;                     //图标存储路径
        /// <summary>
        /// Child stamps this stamp contains, which allows a nested stamp tree; the list starts
        /// empty, never null.
        /// </summary>
        public List<StampInfo> ChildStampInfo = new List<StampInfo>();//包含关系（父图章）
    }
    /// <summary>
    /// 签名定位信息
    /// </summary>
    public class SignLocalizationInfo
    {
        public string ResultCode;                   //校审卷成果ResultCode
        public string RoleName;                     //角色名称
        public string RoleDef;                       //角色描述
        /// <summary>
        /// Insertion point of the signature for one role in one result.
        /// </summary>
        public Point3d oriPt;                        //坐标点
    }
    #endregion
}
