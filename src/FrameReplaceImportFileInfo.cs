/*
 * Holds one file path, its type and the frame replacement entries gathered for it, and tests
 * whether two such records name the same file.
 */
using System;
using System.Collections.Generic;
using Common = MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.PlugIn
{
    public class FrameReplaceImportFileInfo
    {
        public string filePath;//要下载的文件路径
        public string fileType;//文件类型
        public List<FrameReplaceInfo> frameInfos = new List<FrameReplaceInfo>();//图框信息

        /// <summary>
        /// 文件比较函数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Compare(FrameReplaceImportFileInfo info)
        {
            // Paths are equal when they match ignoring case, so "C:\A.dwg" and "c:\a.DWG" compare
            // true. A null argument or null path throws inside the try and yields false rather
            // than an exception.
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
