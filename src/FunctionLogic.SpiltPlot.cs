/*
 * Splits a product-area print job when all drawings belong to one package. Each drawing ID is
 * mapped to that package ID and the work is handed to ElectricitySumitSpiltPlotEntryPoint.
 */
using System.Collections.Generic;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 成品区拆分打印：所有成果同属一个文件夹
        /// </summary>
        public static void SumitSpiltPlotEntryPoint(string strPackageID, List<ResultDrawingDTO> needFiles, string strSelectedPackageDirPath)
        {
            Dictionary<string, string> folderIDs = new Dictionary<string, string>();
            // A repeated drawing ID just overwrites its entry with the same package ID.
            foreach (ResultDrawingDTO dto in needFiles) folderIDs[dto.ID] = strPackageID;
            ElectricitySumitSpiltPlotEntryPoint(folderIDs, needFiles, strSelectedPackageDirPath);
        }
    }
}
