/*
 * A public-field record for one file to upload. It holds the project and WBS node ids, the drawing
 * attributes, the frame attribute groups and the result of the operation. Compare tells whether
 * two records name the same file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZwCAD = ZwSoft.ZwCAD;
using MelleRia.Cad.Common;
using MelleRia.Cad.Common.Common;

using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Common;

namespace MelleRia.Cad.PlugIn
{
    public class ImportFileInfo
    {
        public string filePath;//要上传的文件路径
        public string fileType;//上传的文件类型
        public string prjID;//要上传的项目id
        public string wbsID;//要上传的wbs节点
        /// <summary>
        /// resultInfo and both lists start as new instances, while designInfo starts null until it
        /// is assigned.
        /// </summary>
        public ResultDrawingDTO resultInfo = new ResultDrawingDTO();//执行结果
        public DrawingInfoDTO designInfo; //要上传的文件属性
        public List<FrameAttributGroup> frameInfos = new List<FrameAttributGroup>();
        public List<bool> isNeeds = new List<bool>();

        /// <summary>
        /// 文件比较函数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Compare(ImportFileInfo info)
        {
            // Uses the same rule as FrameReplaceImportFileInfo.Compare: paths are equal ignoring
            // case, and the result is false when the argument or either path is null.
            try
            {
                string thisFilePath = filePath.ToUpper();
                string otherFilePath = info.filePath.ToUpper();
                if (string.Compare(thisFilePath, otherFilePath, true) == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
