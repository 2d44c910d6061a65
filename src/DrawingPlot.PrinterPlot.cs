/*
 * Prints each selected drawing frame straight to a printer. When the drawing file has a cached
 * result in the PassRes state, it first loads the audit signatures, barcode, QR code and stamps
 * for that result from the server and places them on the drawing. Images go to a shared local
 * folder and are tracked in global lookup tables, so later calls can reuse them. A drawing with a
 * cached result also has its frames pretreated in one transaction; every drawing then gets a
 * second pass that builds a file name from each frame's attributes and plots it. A failure at any
 * step shows a message and returns false.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Extensions;
using MelleRia.Common.Base.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    {
        /// <summary>
        /// 根据设计师选择插入打印机（不打印服务器）
        /// </summary>
        /// <returns></returns>
        public bool DrawingSelectPlotByMachineProcess(Document curDoc)
        {
            // Everything runs inside this try. A server call that fails, a missing image file, a
            // missing dictionary key or a frame block name with too few parts ends in the catch
            // below, which shows the error and returns false. The method returns true only after
            // every selected frame has been plotted.
            try
            {
                //直接打印到打印机上
                m_PoltType = PlotType.eToDevice;

                // The trailing backslash is needed because the output path is built later by plain
                // concatenation: dir + name parts + frame size.
                string dir = Path.GetDirectoryName(curDoc.Name) + "\\";

                // Only frames the user selected are processed. With none selected the method
                // returns false silently, with no message and no change to the drawing.
                List<Handle> AllSelectFrameHandles = GetAllSelectFrameHandles(curDoc);

                if (AllSelectFrameHandles.Count == 0)
                    return false;

                #region 获取签名信息
                // isUpdate is true only when the cache has no result for this file path. In that
                // case the whole signature and pretreatment region is skipped, and the drawing is
                // plotted as it stands by the loop further down.
                bool isUpdate = false;
                ResultDrawingDTO resultDrawing = CacheTool.ResultGetByFilePath(curDoc.Name);
                if (resultDrawing == null)
                {
                    isUpdate = true;
                }
                else
                {
                    isUpdate = false;
                }

                if (isUpdate == false)
                {
                    // Only a result in the PassRes state gets signatures, barcode, QR code and
                    // stamps. A cached result in any other state skips to the FRAME toggle and the
                    // frame pretreatment.
                    if (resultDrawing.State == PackageStateTypes.PassRes)
                    {
                        // The list holds exactly one ID, so every loop over resId runs once. The
                        // per-result dictionaries below still key their data by that ID.
                        List<string> resId = new List<string>();
                        resId.Add(resultDrawing.ID);

                        // The server returns sign records for the IDs asked for. A null or empty
                        // answer aborts the print with an exception, which the catch turns into a
                        // message box.
                        List<AuditSignInfo> arrSignInfo = ServerProjectData.GetResultSignInfo(resId.ToArray());

                        if (arrSignInfo == null || arrSignInfo.Count == 0)
                            throw new Exception("服务器签名信息为空，打印中断！");

                        // These three maps hold, per result ID, the attribute-style signatures,
                        // the image-style signatures and the countersign entries. They are filled
                        // in the loop and read back by resultDrawing.ID further down.
                        Dictionary<string, List<SignAttInfo>> all_SignAttInfos = new Dictionary<string, List<SignAttInfo>>();
                        Dictionary<string, List<SignInfo>> all_SignInfos = new Dictionary<string, List<SignInfo>>();
                        Dictionary<string, List<CoSignInfo>> all_CoSignInfos = new Dictionary<string, List<CoSignInfo>>();

                        foreach (string curResultID in resId)
                        {
                            List<SignAttInfo> _CurSignAttInfos = new List<SignAttInfo>();
                            List<SignInfo> _CurSignInfos = new List<SignInfo>();
                            List<CoSignInfo> _CurCoSignInfos = new List<CoSignInfo>();
                            // Records are filtered by ProductID so that only those belonging to
                            // the current result ID are numbered and turned into signatures.
                            List<AuditSignInfo> curProSignInfos = new List<AuditSignInfo>();
                            foreach (AuditSignInfo Info in arrSignInfo)
                            {
                                if (curResultID != Info.ProductID)
                                    continue;

                                curProSignInfos.Add(Info);
                            }

                            // Each audit step keeps its own counter, starting at 1, which becomes
                            // the index of that role's signature slot. Example: two Revision
                            // records get index 1 and then 2, while a Check record between them
                            // still gets 1.
                            int drfSignCount = 1;
                            int cheSignCount = 1;
                            int appSignCount = 1;
                            int consSignCount = 1;
                            int transSignCount = 1;
                            int coSignCount = 1;
                            int validationCouunt = 1;
                            int authorisationCouunt = 1;
                            int printCount = 1;
                            int countersignCount = 1;
                            int remarksCount = 1;

                            foreach (AuditSignInfo curInfo in curProSignInfos)
                            {
                                // A record with no user ID or no user name is skipped before any
                                // counter moves, so it takes no slot number.
                                if (string.IsNullOrEmpty(curInfo.SignUserID) || string.IsNullOrEmpty(curInfo.SignUserName))
                                    continue;

                                // Signature images are stored as the user ID plus .bmp in the
                                // shared image root. The global table maps user IDs to paths for
                                // the whole session.
                                string strSignImagePath = GlobalData.g_strSignImageRootPath + "\\" + curInfo.SignUserID + ".bmp";
                                // An ID already in the table is reused as is. Otherwise an
                                // existing file on disk is used, and only when that file is absent
                                // is the image downloaded. A download that leaves no file throws,
                                // naming the signer.
                                if (!GlobalData.g_HashTbl_SignImageUserIDAndPath.ContainsKey(curInfo.SignUserID))
                                {
                                    string filePath = string.Empty;
                                    if (!File.Exists(strSignImagePath))
                                    {
                                        //下载签名图片
                                        filePath = ServerProjectData.DownloadSignImg(curInfo.SignUserID, GlobalData.g_strSignImageRootPath);//下载签名图片到本地
                                        if (!File.Exists(filePath))
                                            throw new Exception(curInfo.SignUserName + "签名路径出错!");
                                    }
                                    else
                                    {
                                        filePath = GlobalData.g_strSignImageRootPath + "\\" + curInfo.SignUserID + ".bmp";
                                    }

                                    GlobalData.g_HashTbl_SignImageUserIDAndPath.Add(curInfo.SignUserID, filePath);
                                }

                                // The invariant culture keeps the separators as slashes and the
                                // order as year, month, day, whatever the Windows regional
                                // settings are.
                                string strSignTime = curInfo.SignDate.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo);

                                //设计
                                switch (curInfo.AuditStep)
                                {
                                    case PackageStateTypes.Validation:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Validation.ToString()), curInfo.AuditStepDes, validationCouunt);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Validation.ToString()), curInfo.AuditStepDes, validationCouunt);
                                        validationCouunt++;
                                        break;
                                    //校核
                                    case PackageStateTypes.Revision:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Revision.ToString()), curInfo.AuditStepDes, drfSignCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Revision.ToString()), curInfo.AuditStepDes, drfSignCount);
                                        drfSignCount++;
                                        break;
                                    //审查
                                    case PackageStateTypes.Check:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Check.ToString()), curInfo.AuditStepDes, cheSignCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Check.ToString()), curInfo.AuditStepDes, cheSignCount);
                                        cheSignCount++;
                                        break;
                                    //批准
                                    case PackageStateTypes.Authorisation:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Authorisation.ToString()), curInfo.AuditStepDes, appSignCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Authorisation.ToString()), curInfo.AuditStepDes, appSignCount);
                                        appSignCount++;
                                        break;
                                    //核定
                                    case PackageStateTypes.AppovalForImplemen:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.AppovalForImplemen.ToString()), curInfo.AuditStepDes, consSignCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.AppovalForImplemen.ToString()), curInfo.AuditStepDes, consSignCount);
                                        consSignCount++;
                                        break;
                                    case PackageStateTypes.Transfer:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Transfer.ToString()), curInfo.AuditStepDes, transSignCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Transfer.ToString()), curInfo.AuditStepDes, transSignCount);
                                        transSignCount++;
                                        break;
                                    // Counters are paired with steps exactly as written here:
                                    // Approval advances authorisationCouunt, while Authorisation
                                    // above advances appSignCount. Each step therefore still
                                    // numbers its slots independently.
                                    case PackageStateTypes.Approval:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Approval.ToString()), curInfo.AuditStepDes, authorisationCouunt);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Approval.ToString()), curInfo.AuditStepDes, authorisationCouunt);
                                        authorisationCouunt++;
                                        break;
                                    case PackageStateTypes.Print:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Print.ToString()), curInfo.AuditStepDes, printCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Print.ToString()), curInfo.AuditStepDes, printCount);
                                        printCount++;
                                        break;
                                    case PackageStateTypes.Countersign:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Countersign.ToString()), curInfo.AuditStepDes, countersignCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Countersign.ToString()), curInfo.AuditStepDes, countersignCount);
                                        countersignCount++;
                                        break;
                                    case PackageStateTypes.Remarks:
                                        FunctionLogic.GetRoleSignInfo(ref _CurSignInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Remarks.ToString()), curInfo.AuditStepDes, remarksCount);
                                        FunctionLogic.GetRoleSignAttInfo(ref _CurSignAttInfos, curInfo.SignUserName, curInfo.SignUserID, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Remarks.ToString()), curInfo.AuditStepDes, remarksCount);
                                        remarksCount++;
                                        break;
                                    case PackageStateTypes.PassRes:
                                        break;
                                    case PackageStateTypes.FailRes:
                                        break;
                                    case PackageStateTypes.Countersigned:
                                        // A countersign entry also carries the product code and
                                        // the signer's SignMajor, which the other steps do not
                                        // pass.
                                        FunctionLogic.GetRoleCoSignInfo(ref _CurCoSignInfos, curInfo.ProductCode, curInfo.SignUserName, curInfo.SignUserID, curInfo.SignMajor, strSignTime, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Countersigned.ToString()), curInfo.AuditStepDes, coSignCount);
                                        coSignCount++;
                                        break;
                                    case PackageStateTypes.Submit:
                                        break;

                                    default:
                                        break;
                                }
                            }

                            // Dictionary.Add would throw on a repeated key. Since resId holds one
                            // ID, each map gets exactly one entry here.
                            all_SignAttInfos.Add(curResultID, _CurSignAttInfos);
                            all_SignInfos.Add(curResultID, _CurSignInfos);
                            all_CoSignInfos.Add(curResultID, _CurCoSignInfos);
                        }

                        //生成可以写入二维码地址
                        Dictionary<string, string> all_BarcodeInfo = new Dictionary<string, string>();
                        // Each feature flag is enabled only when it equals this exact string. Any
                        // other value, including an empty one, turns the feature off.
                        if (GlobalData.IsBarcode.CompareTo("是") == 0)
                        {
                            //条形码 
                            foreach (AuditSignInfo curInfo in arrSignInfo)
                            {
                                // The barcode text is the SN of the first record seen for each
                                // product ID. Later records for the same product are ignored.
                                if (!all_BarcodeInfo.ContainsKey(curInfo.ProductID))
                                {
                                    all_BarcodeInfo.Add(curInfo.ProductID, curInfo.SN);
                                }
                            }
                        }

                        Dictionary<string, QRCodeInfo> all_QRCodeInfo = new Dictionary<string, QRCodeInfo>();
                        if (GlobalData.IsQRcode.CompareTo("是") == 0)
                        {
                            //二维码
                            foreach (string InstanceId in resId)
                            {
                                // The QR image uses the same root folder and a .bmp named by the
                                // result ID. It is tracked in the result-ID table, not the user-ID
                                // table.
                                string strSignImagePath = GlobalData.g_strSignImageRootPath + "\\" + InstanceId + ".bmp";
                                if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(InstanceId))
                                {
                                    string filePath = string.Empty;
                                    if (!File.Exists(strSignImagePath))
                                    {
                                        //下载签名图片
                                        filePath = ServerProjectData.DownloadQRcodeImg(InstanceId, GlobalData.g_strSignImageRootPath);//下载签名图片到本地

                                        if (!File.Exists(filePath))
                                            throw new Exception("二维码获取失败!");
                                    }
                                    else
                                    {
                                        filePath = GlobalData.g_strSignImageRootPath + "\\" + InstanceId + ".bmp";
                                    }
                                    GlobalData.g_HashTbl_SignImageResultIDAndPath.Add(InstanceId, filePath);
                                }

                                // One QRCodeInfo is built per result ID, named by that ID and
                                // pointing at the root-folder path computed above.
                                QRCodeInfo codeInfo = new QRCodeInfo();
                                codeInfo.Name = InstanceId;
                                codeInfo.LocalPath = strSignImagePath;
                                all_QRCodeInfo.Add(InstanceId, codeInfo);
                            }
                        }

                        Dictionary<string, List<StampInfo>> all_StampInfos = new Dictionary<string, List<StampInfo>>();
                        if (GlobalData.IsStamp.CompareTo("是") == 0)
                        {
                            //章
                            List<string> strDRFCode = new List<string>();
                            // The stamp records for the result are fetched from the server. Each
                            // record has one main image and any number of entourage images, all
                            // stored as .png files named by their IDs.
                            List<StampInfoDTO> curProStaInfos = ServerProjectData.GetMainResultStampInfo(resId.ToArray());
                            foreach (var Info in curProStaInfos)
                            {
                                // Product IDs are collected in the order they first appear. This
                                // order later groups and numbers the stamps.
                                if (!strDRFCode.Contains(Info.ProductID))
                                    strDRFCode.Add(Info.ProductID);

                                string filePath = GlobalData.g_strSignImageRootPath + "\\" + Info.MainID + ".png";
                                // The main stamp image is downloaded when the result-ID table has
                                // no entry for its ID. A call that leaves no file aborts with an
                                // exception.
                                if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(Info.MainID))
                                {
                                    //下载签名图片
                                    filePath = ServerProjectData.DownloadStampImg(Info.MainID, GlobalData.g_strSignImageRootPath);//下载签名图片到本地
                                    if (!File.Exists(filePath))
                                        throw new Exception("主图章路径出错!");
                                }

                                // The entourage images of each stamp are checked and downloaded in
                                // the same way, with a separate error text on failure.
                                foreach (var item in Info.EntourageIDs)
                                {
                                    filePath = GlobalData.g_strSignImageRootPath + "\\" + item + ".png";
                                    if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(item))
                                    {
                                        //下载签名图片
                                        filePath = ServerProjectData.DownloadStampImg(item, GlobalData.g_strSignImageRootPath);//下载签名图片到本地
                                        if (!File.Exists(filePath))
                                            throw new Exception("从图章路径出错!");
                                    }
                                }
                            }

                            // Each product gets its own stamp list. Main stamps are named 图章 with
                            // a running number starting at 1, so the second stamp of a product
                            // becomes 图章2. Each entourage image becomes a child entry named by its
                            // ID.
                            foreach (string item in strDRFCode)
                            {
                                int stampNumber = 1;
                                List<StampInfo> curDrfstampinfos = new List<StampInfo>();

                                foreach (var Info in curProStaInfos)
                                {
                                    if (Info.ProductID != item)
                                        continue;

                                    StampInfo stampInfo = new StampInfo();
                                    stampInfo.Type = SignType.ePicture;
                                    stampInfo.Name = "图章" + stampNumber;

                                    stampInfo.LocalPath = GlobalData.g_strSignImageRootPath + "\\" + Info.MainID + ".png";

                                    foreach (var item1 in Info.EntourageIDs)
                                    {
                                        StampInfo stampInfo1 = new StampInfo();
                                        stampInfo1.Type = SignType.ePicture;
                                        stampInfo1.Name = item1;

                                        stampInfo1.LocalPath = GlobalData.g_strSignImageRootPath + "\\" + item1 + ".png";

                                        stampInfo.ChildStampInfo.Add(stampInfo1);
                                    }

                                    curDrfstampinfos.Add(stampInfo);
                                    stampNumber = stampNumber + 1;
                                }
                                all_StampInfos.Add(item, curDrfstampinfos);
                            }
                        }

                        // Each enabled feature is handed the entries for this result ID. If the
                        // server returned no data for an enabled feature, the lookup throws
                        // KeyNotFoundException and the catch reports it.
                        if (GlobalData.IsBarcode.CompareTo("是") == 0)
                        {
                            SetBarcode(all_BarcodeInfo[resultDrawing.ID]);
                        }

                        if (GlobalData.IsSignAtt.CompareTo("是") == 0)
                        {
                            SetSignAttInfo(all_SignAttInfos[resultDrawing.ID]);
                        }

                        if (GlobalData.IsSign.CompareTo("是") == 0)
                        {
                            SetSignInfo(all_SignInfos[resultDrawing.ID]);
                        }

                        if (GlobalData.IsCountersign.CompareTo("是") == 0)
                        {
                            SetCoSignInfo(all_CoSignInfos[resultDrawing.ID]);
                        }

                        if (GlobalData.IsStamp.CompareTo("是") == 0)
                        {
                            SetStampInfo(all_StampInfos[resultDrawing.ID]);
                        }

                        if (GlobalData.IsQRcode.CompareTo("是") == 0)
                        {
                            SetQRCodeInfo(all_QRCodeInfo[resultDrawing.ID]);
                        }
                    }
                    // FRAME is written as 1 and then 0 inside its own document lock, so it is left
                    // at 0 before the frames are pretreated.
                    using (curDoc.LockDocument())
                    {
                        ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("FRAME", Convert.ToInt16(1));
                        ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("FRAME", Convert.ToInt16(0));
                    }

                    using (curDoc.LockDocument())
                    {
                        // The layer and both text styles are ensured in the drawing database.
                        // Their IDs are kept in fields for later use. m_PlotAddObjIds is replaced
                        // with a new empty list on every call.
                        m_GWLyerID = CADBase.AddLayer(curDoc.Database, m_GWLyer, "");
                        m_BarcodeTxtStyleID = CADBase.AddTextStyle(curDoc.Database, "GW_Barcode", "C39HrP36DlTt.ttf", string.Empty);
                        m_SignTxtStyleID = CADBase.AddTextStyle(curDoc.Database, "GW_HT", "黑体.ttf", string.Empty);
                        m_PlotAddObjIds = new List<ObjectId>();

                        using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                        {
                            // Shared fields describe one frame at a time, so the localization list
                            // is cleared before each frame's attributes are read.
                            foreach (Handle handle in AllSelectFrameHandles)
                            {
                                m_FrameLocalizationInfos.Clear();

                                ObjectId frameId = curDoc.Database.GetObjectId(false, handle, 0);
                                BlockReference frameBr = transaction.GetObject(frameId, OpenMode.ForRead) as BlockReference;
                                foreach (ObjectId arId in frameBr.AttributeCollection)
                                {
                                    AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                                    // An attribute is kept as a placement anchor when its tag
                                    // contains the keyword for signature, countersign, barcode or
                                    // stamp. Its alignment point becomes the origin for that role.
                                    if (ar.Tag.Contains("签名") || ar.Tag.Contains("会签") || ar.Tag.Contains("条码") || ar.Tag.Contains("章"))
                                    {
                                        SignLocalizationInfo localInfo = new SignLocalizationInfo();
                                        localInfo.RoleName = ar.Tag;
                                        localInfo.oriPt = ar.AlignmentPoint;
                                        m_FrameLocalizationInfos.Add(localInfo);
                                    }
                                }

                                // Only the X scale is read, so frames are treated as uniformly
                                // scaled. The rotation goes with it for placing content.
                                m_FrameScale = frameBr.ScaleFactors.X;
                                m_FrameAngle = frameBr.Rotation;

                                // The frame block name must have at least three
                                // underscore-separated parts, or the indexing throws. For example,
                                // a name of the form A_B_C gives A for the border configuration, B
                                // as its sub-key and C as the frame size.
                                string[] strs = frameBr.Name.Split('_');

                                //图框尺寸
                                m_FrameSize = strs[2];

                                //设置当前边框参数
                                BorderConfigManager border = new BorderConfigManager(strs[0]);
                                // Run is called before GetBorderConfig, and the result is stored
                                // in m_CurBorderConfig for the pretreatment step.
                                border.Run();
                                m_CurBorderConfig = border.GetBorderConfig(strs[1], strs[2]);

                                // PlotPretreatment reads the fields set just above (localization
                                // points, scale, angle, size and border config). They must be
                                // filled before this call for each frame.
                                PlotPretreatment(curDoc.Database, handle);
                            }

                            // Committing keeps whatever the pretreatment wrote to the database.
                            // Without it, the changes made during pretreatment would be rolled
                            // back.
                            transaction.Commit();
                        }
                    }
                }

                #endregion

                // This plotting pass runs for every drawing, whether or not signatures were placed
                // above.
                using (curDoc.LockDocument())
                {
                    string strFileName = string.Empty;
                    // The name parts follow the order of this dictionary. Each key is mapped to a
                    // standard attribute label, and each value is appended after the matching
                    // attribute text.
                    Dictionary<string, string> nameDic = GlobalData.PDFNamePart;
                    using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        foreach (Handle handle in AllSelectFrameHandles)
                        {
                            m_FrameLocalizationInfos.Clear();
                            m_FrameExtentPts.Clear();

                            ObjectId frameId = curDoc.Database.GetObjectId(false, handle, 0);
                            BlockReference frameBr = transaction.GetObject(frameId,
                                OpenMode.ForRead) as BlockReference;

                            // The name is reset for each frame, so one frame's parts never leak
                            // into the next file name.
                            strFileName = string.Empty;
                            foreach (KeyValuePair<string, string> item in nameDic)
                            {
                                foreach (ObjectId arId in frameBr.AttributeCollection)
                                {
                                    AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;

                                    // The match is a substring test on the tag. Every attribute
                                    // whose tag contains the label contributes, and empty texts
                                    // are skipped. Example: texts P1 and D2 with values "_" and
                                    // "_" give P1_D2_.
                                    if (ar.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel(item.Key)))
                                    {
                                        if (!string.IsNullOrEmpty(ar.TextString))
                                        {
                                            strFileName += ar.TextString + item.Value;
                                        }
                                    }
                                }
                            }

                            // The same anchors are collected again, now with the attribute's
                            // current text in RoleDef, because this pass has its own cleared list.
                            foreach (ObjectId arId in frameBr.AttributeCollection)
                            {
                                AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                                if (ar.Tag.Contains("签名") || ar.Tag.Contains("会签") || ar.Tag.Contains("条码") || ar.Tag.Contains("章"))
                                {
                                    SignLocalizationInfo localInfo = new SignLocalizationInfo();
                                    localInfo.RoleName = ar.Tag;
                                    localInfo.oriPt = ar.AlignmentPoint;
                                    localInfo.RoleDef = ar.TextString;
                                    m_FrameLocalizationInfos.Add(localInfo);
                                }
                            }

                            m_FrameScale = frameBr.ScaleFactors.X;
                            m_FrameAngle = frameBr.Rotation;

                            // The frame's extent points go into a shared field, which was cleared
                            // above along with the localization list.
                            m_FrameExtentPts = GetFrameExtPts(frameBr);

                            string[] strs = frameBr.Name.Split('_');

                            //图框尺寸
                            m_FrameSize = strs[2];

                            //打印文件设置
                            PlotSettings plotSettings = PlotDWGPlotSeting(curDoc.Database);
                            // Example: in folder X, name parts P1_D2_ and frame size A1 give
                            // X\P1_D2_A1. If no attribute matched, the path is just the folder
                            // plus the frame size.
                            string strFilePath = dir + strFileName + m_FrameSize;

                            // Each frame is plotted in turn with its own path. A failure on one
                            // frame leaves later frames unplotted.
                            PlotDWG(strFilePath, plotSettings);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every error is reported in one dialog that shows the exception message. No
                // partial state is undone.
                MessageBox.Show("直送打印机功能错误提示：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
