/*
 * Stamps signature images, date text and optional seal images onto each result's PDF drawing,
 * writing a copy named with the suffix _sign.pdf next to the source. The entry method first asks
 * the server for the audit signature records of all given results in one call, makes sure every
 * signer's bitmap is available locally, and sorts the records per result into role signatures,
 * attribute signatures and co-signatures, each numbered within its audit step. When
 * GlobalData.IsStamp equals "是" it also fetches seal records, downloads main and entourage seal
 * PNGs, and builds an ordered seal list per result. Then, for each result, it reads the frame
 * position data and border configuration, matches every audit role slot against the gathered
 * signatures and seals, turns matches into PdfImage and PdfText items, and hands them to
 * PdfOperate. A progress bar follows the steps, and any exception stops the whole run with an
 * alert and a false return value.
 */
using MelleRia.Cad.PlugIn.Service;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.ResourceDialog;
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using IOPath = System.IO.Path;
using System.IO;
using ZwSoft.ZwCAD.Colors;
using MelleRia.Cad.Common;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using Point2d = ZwSoft.ZwCAD.Geometry.Point2d;
using Polyline = ZwSoft.ZwCAD.DatabaseServices.Polyline;
using Line = ZwSoft.ZwCAD.DatabaseServices.Line;
using MText = ZwSoft.ZwCAD.DatabaseServices.MText;
using BlockTable = ZwSoft.ZwCAD.DatabaseServices.BlockTable;
using BlockTableRecord = ZwSoft.ZwCAD.DatabaseServices.BlockTableRecord;
using Table = ZwSoft.ZwCAD.DatabaseServices.Table;
using TableCell = ZwSoft.ZwCAD.DatabaseServices.TableCell;
using MelleRia.Cad.DataInteraction;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 功能实现逻辑类
    /// </summary>
    public partial class FunctionLogic
    {
        /// <summary>
        /// 提交签名处理
        /// </summary>
        /// <param name="pdfResultDTOs"></param>
        /// <returns></returns>
        public static bool SumitPDFSignEntryPoint(List<ResultDrawingDTO> pdfResultDTOs)
        {
            // 构造进度条
            StateProgressBar stateProgressBar = new StateProgressBar(BarState.Instance);
            stateProgressBar.Show();
            // The bar starts at 10; the remaining 90 points are shared out among the results in
            // the drawing loop further down.
            stateProgressBar.ShowProcess(10, "开始签名");

            // All work sits in one try block: any exception, including those raised on purpose for
            // missing server data or image files, abandons every result not yet processed, and the
            // caller receives false. PDFs already written before the failure stay on disk.
            try
            {
                // IDs keep the order of pdfResultDTOs and are not de-duplicated; a repeated ID
                // makes the Dictionary.Add calls at the end of the grouping loop throw.
                List<string> productIDs = new List<string>();
                foreach (var resultDTO in pdfResultDTOs)
                {
                    productIDs.Add(resultDTO.ID);
                }

                // A single server request covers all results; the returned records are split by
                // ProductID in the loop below.
                List<AuditSignInfo> auditSignInfos = ServerProjectData.GetResultSignInfo(productIDs.ToArray());

                // No signature records at all is fatal, so nothing is printed rather than printing
                // unsigned drawings.
                if (auditSignInfos == null || auditSignInfos.Count == 0)
                {
                    throw new Exception("服务器签名信息为空，打印中断！");
                }

                // Three maps keyed by result ID. Every ID receives an entry in each map, possibly
                // an empty list, so the indexer lookups in the drawing loop always find the key.
                Dictionary<string, List<SignAttInfo>> resultSignAttInfos = new Dictionary<string, List<SignAttInfo>>();
                Dictionary<string, List<SignInfo>> resultSignInfos = new Dictionary<string, List<SignInfo>>();
                Dictionary<string, List<CoSignInfo>> coModelSignInfo = new Dictionary<string, List<CoSignInfo>>();
                foreach (string productID in productIDs)
                {
                    List<SignAttInfo> signAttInfoList = new List<SignAttInfo>();
                    List<SignInfo> signInfoList = new List<SignInfo>();
                    // 协同图框的总签字信息
                    List<CoSignInfo> coModelSignInfoList = new List<CoSignInfo>();

                    // Records for the current product, in the order the server returned them; that
                    // order decides the sequence numbers handed out below.
                    List<AuditSignInfo> signInfoProduct = new List<AuditSignInfo>();
                    foreach (AuditSignInfo ASI in auditSignInfos)
                    {
                        if (productID != ASI.ProductID) continue;
                        signInfoProduct.Add(ASI);
                    }

                    // 校核签名序号
                    int j = 1;
                    // 设计签名序号
                    int k = 1;
                    // 描校签名序号
                    int q = 1;
                    // 审核签名序号
                    int p = 1;
                    // 协同签字序号
                    int r = 1;
                    // 复核签名序号
                    int s = 1;
                    // 审查签名序号
                    int t = 1;
                    // 审批签名序号
                    int u = 1;
                    //制图签名序号
                    int v = 1;
                    //登记签名序号
                    int w = 1;
                    //会签签名序号
                    int x = 1;
                    // Holds the ProductCode of the previous co-signature record so the
                    // co-signature counter r can restart when the code changes. It is re-created
                    // per product, so codes never carry over between results.
                    string temp = string.Empty;
                    foreach (AuditSignInfo AS in signInfoProduct)
                    {
                        // Records with no user ID or name are dropped before any counter moves, so
                        // they do not leave gaps in the numbering.
                        if (string.IsNullOrEmpty(AS.SignUserID) || string.IsNullOrEmpty(AS.SignUserName))
                            continue;

                        // Expected local bitmap location: the global signature root folder, a
                        // backslash, then the user ID with the .bmp extension.
                        string localSignImgFileFullName = MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath + "\\" + AS.SignUserID + ".bmp"; // 本地签名图片路径

                        // 给标记人员名字对应签字图片路径Hash表添加本地路径信息
                        if (!GlobalData.g_HashTbl_SignImageUserIDAndPath.ContainsKey(AS.SignUserID))
                        {
                            // The path stored in the cache is either the existing local file or
                            // whatever the download returns; a download whose path does not exist
                            // aborts the run with the signer's name in the message.
                            string tempPath = string.Empty;
                            // The server is contacted only when the user is not cached and the
                            // bitmap is not already on disk.
                            if (!File.Exists(localSignImgFileFullName))  // 本地没有签字图片，则从服务器下载
                            {
                                tempPath = ServerProjectData.DownloadSignImg(AS.SignUserID, MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath);
                                if (!File.Exists(tempPath))
                                {
                                    throw new Exception(AS.SignUserName + "签名路径出错!");
                                }
                            }
                            else
                            {
                                // Same path as localSignImgFileFullName, used as is because the
                                // file already exists.
                                tempPath = MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath + "\\" + AS.SignUserID + ".bmp";
                            }
                            // The cache is global and keyed by user ID, so later calls skip both
                            // the disk check and the download for this user.
                            MelleRia.Cad.Common.GlobalData.g_HashTbl_SignImageUserIDAndPath.Add(AS.SignUserID, tempPath);
                        }

                        // 获取签字日期
                        string date = AS.SignDate.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);

                        // 针对审批人员列表中达到状态进行签字信息的特殊处理
                        switch (AS.AuditStep)
                        {
                            // Each ordinary audit step follows the same pattern: a label from
                            // FrameDefaultAttMge.GetSignLabel for that step, then GetRoleSignInfo
                            // and GetRoleSignAttInfo with the step's own counter, then the counter
                            // increments. For example, records 校核, 设计, 校核 give index 1, 1 and 2,
                            // because each step counts separately.
                            case PackageStateTypes.校核:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.校核.ToString()), AS.AuditStepDes, j);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.校核.ToString()), AS.AuditStepDes, j);
                                j++;
                                break;
                            case PackageStateTypes.设计:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.设计.ToString()), AS.AuditStepDes, k);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.设计.ToString()), AS.AuditStepDes, k);
                                k++;
                                break;
                            case PackageStateTypes.描校:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.描校.ToString()), AS.AuditStepDes, q);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.描校.ToString()), AS.AuditStepDes, q);
                                q++;
                                break;
                            case PackageStateTypes.提交:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.提交.ToString()), AS.AuditStepDes, p);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.提交.ToString()), AS.AuditStepDes, p);
                                p++;
                                break;
                            case PackageStateTypes.复核:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.复核.ToString()), AS.AuditStepDes, s);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.复核.ToString()), AS.AuditStepDes, s);
                                s++;
                                break;
                            case PackageStateTypes.审查:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.审查.ToString()), AS.AuditStepDes, t);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.审查.ToString()), AS.AuditStepDes, t);
                                t++;
                                break;
                            case PackageStateTypes.审核:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.审核.ToString()), AS.AuditStepDes, u);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.审核.ToString()), AS.AuditStepDes, u);
                                u++;
                                break;
                            case PackageStateTypes.制图:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.制图.ToString()), AS.AuditStepDes, v);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.制图.ToString()), AS.AuditStepDes, v);
                                v++;
                                break;
                            case PackageStateTypes.登记:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.登记.ToString()), AS.AuditStepDes, w);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.登记.ToString()), AS.AuditStepDes, w);
                                w++;
                                break;
                            case PackageStateTypes.会签:
                                GetRoleSignInfo(ref signInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.会签.ToString()), AS.AuditStepDes, x);
                                GetRoleSignAttInfo(ref signAttInfoList, AS.SignUserName, AS.SignUserID, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.会签.ToString()), AS.AuditStepDes, x);
                                x++;
                                break;
                            // These steps produce no signature entry; continue moves straight to
                            // the next record, and since nothing follows the switch in the loop
                            // body, the effect is the same as break.
                            case PackageStateTypes.协同目录汇签:
                                continue;
                            case PackageStateTypes.协同模型总图审核:
                                continue;
                            case PackageStateTypes.协同签字:
                                // The counter resets whenever the ProductCode differs from the
                                // previous co-signature record. For example, codes A, A, B, A give
                                // indexes 1, 2, 1, 1, so records with the same code number
                                // consecutively only while they stay adjacent.
                                if (temp.CompareTo(AS.ProductCode) != 0)
                                {
                                    r = 1;
                                }

                                // Co-signature entries also keep the product code and the signer's
                                // major, which the drawing loop uses to filter by drawing code and
                                // to match slots named after the major.
                                GetRoleCoSignInfo(ref coModelSignInfoList, AS.ProductCode, AS.SignUserName, AS.SignUserID, AS.SignMajor, date, MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetCoSignLabel(PackageStateTypes.协同签字.ToString()), AS.AuditStepDes, r);

                                r++;
                                temp = AS.ProductCode;

                                break;
                            case PackageStateTypes.会议纪要签发:
                                continue;
                            // Steps not listed above add nothing for this record.
                            default:
                                break;
                        }
                    }

                    // The lists are stored even when empty; a duplicate productID throws here and
                    // aborts the run.
                    resultSignAttInfos.Add(productID, signAttInfoList);
                    resultSignInfos.Add(productID, signInfoList);
                    coModelSignInfo.Add(productID, coModelSignInfoList);
                }

                // 进行图章信息获取
                Dictionary<string, List<StampInfo>> productStamp = new Dictionary<string, List<StampInfo>>();
                // The seal branch runs only when IsStamp compares equal to "是". The same test
                // guards seal placement in the drawing loop, so productStamp stays empty whenever
                // this branch is skipped.
                if (GlobalData.IsStamp.CompareTo("是") == 0)
                {
                    // 成果id 名称列表
                    var mainIds = new List<string>();

                    // One request fetches the seal records for all results. An empty list aborts
                    // the run, and a null list fails on the Count access, which the same catch
                    // reports.
                    List<StampInfoDTO> mainResultStampList = ServerProjectData.GetMainResultStampInfo(productIDs.ToArray());
                    if (mainResultStampList.Count == 0)
                    {
                        throw new Exception("获取图章失败!");
                    }

                    // 图章下载
                    foreach (StampInfoDTO mainResultStamp in mainResultStampList)
                    {
                        // Collects each distinct ProductID once, in first-seen order; only results
                        // with at least one seal record get an entry in productStamp.
                        if (!mainIds.Contains(mainResultStamp.ProductID))
                        {
                            mainIds.Add(mainResultStamp.ProductID);
                        }

                        // 主图章 下载
                        string localSignImgFileFullName = MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath + "\\" + mainResultStamp.MainID + ".png"; // 本地签名图片路径

                        // The download is skipped for IDs already present in the shared result-ID
                        // path table. The returned path is only checked for existence; the
                        // StampInfo paths built later are rebuilt from the root folder and the ID
                        // with .png.
                        if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(mainResultStamp.MainID))
                        {
                            localSignImgFileFullName = ServerProjectData.DownloadStampImg(mainResultStamp.MainID, MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath);
                            if (!File.Exists(localSignImgFileFullName))
                            {
                                throw new Exception("主图章路径出错!");
                            }
                        }

                        // 从图章 下载
                        foreach (var entourageId in mainResultStamp.EntourageIDs)
                        {
                            // Entourage seals go through the same check, download and existence
                            // test, each under its own ID.
                            localSignImgFileFullName = MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath + "\\" + entourageId + ".png"; // 本地签名图片路径

                            if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(entourageId))
                            {
                                localSignImgFileFullName = ServerProjectData.DownloadStampImg(entourageId, MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath);
                                if (!File.Exists(localSignImgFileFullName))
                                {
                                    throw new Exception("从图章路径出错!");
                                }
                            }
                        }
                    }

                    //添加图章结构
                    foreach (var mainId in mainIds)
                    {
                        // The index restarts for each product, so a product with two seal records
                        // gets main seals named "图章1" and "图章2". These names are what the frame's
                        // role slots are compared against when the seals are placed.
                        int index = 1;
                        var stampDatas = new List<StampInfo>();
                        foreach (StampInfoDTO mainResultStamp in mainResultStampList)
                        {
                            if (mainResultStamp.ProductID != mainId)
                            {
                                continue;
                            }

                            // A main seal is a picture whose children are its entourage seals; the
                            // children keep their raw ID as Name and are placed relative to the
                            // main seal rather than matched to role slots.
                            StampInfo mainStmp = new StampInfo();
                            mainStmp.Type = SignType.ePicture;
                            mainStmp.Name = "图章" + index;
                            mainStmp.LocalPath = MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath + "\\" + mainResultStamp.MainID + ".png";

                            foreach (string stamp_id in mainResultStamp.EntourageIDs)
                            {
                                StampInfo SubStmp = new StampInfo();
                                SubStmp.Type = SignType.ePicture;
                                SubStmp.Name = stamp_id;
                                SubStmp.LocalPath = MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath + "\\" + stamp_id + ".png";
                                mainStmp.ChildStampInfo.Add(SubStmp);
                            }

                            stampDatas.Add(mainStmp);

                            index++;
                        }

                        // mainIds holds no duplicates, so each key is added once here.
                        productStamp.Add(mainId, stampDatas);
                    }

                }

                // Integer division sets the progress step. For example, 7 results give k2 = 12, so
                // the bar shows 12, 24 and so on up to 84, then jumps to 100 at the end.
                int k2 = 90 / pdfResultDTOs.Count; // 计算签字处理进度比值
                int tag = 1;
                foreach (ResultDrawingDTO resultDTO in pdfResultDTOs)
                {
                    // Frame position data parsed from the result's JSON: frame group, type and
                    // size, paper size, and the parallel lists AuditRoles, PositionXs and
                    // PositionYs, all indexed by the same slot number i.
                    PDFSignPositionDTO signDTO = DTOInfoMethod.GetPDFSignPositionDTOJsonObject(resultDTO.PDFSignPositionInfo);

                    // The border configuration is rebuilt for every result from its frame group;
                    // Run is called before GetBorderConfig picks the entry for this frame type and
                    // size.
                    BorderConfigManager borderConfigManager = new BorderConfigManager(signDTO.FrameGroup);
                    borderConfigManager.Run();

                    BorderConfig borderConfig = borderConfigManager.GetBorderConfig(signDTO.FrameType, signDTO.FrameSize);

                    // The bar is updated and then hidden while this result's PDF is built, and it
                    // is shown again once PdfSign returns.
                    stateProgressBar.ShowProcess(Convert.ToInt16(k2 * (tag++)), resultDTO.Name + ".dwg");
                    stateProgressBar.Hide();

                    // 获取该结果的签字信息数据
                    List<SignAttInfo> resultSignAttInfo =
                        resultSignAttInfos[resultDTO.ID];
                    // These lookups cannot miss, because every ID in productIDs was given an entry
                    // in all three maps.
                    List<SignInfo> resultSignInfo = resultSignInfos[resultDTO.ID];
                    List<CoSignInfo> coSignInfo = coModelSignInfo[resultDTO.ID];

                    // 目标文件
                    var filePath = resultDTO.FilePath;
                    // Output sits beside the input with "_sign.pdf" appended to the base name,
                    // e.g. "drawings\A01.pdf" becomes "drawings\A01_sign.pdf".
                    var filePathOut = IOPath.GetDirectoryName(filePath) + "\\" +
                                      IOPath.GetFileNameWithoutExtension(filePath) + "_sign.pdf";

                    // Counts the main seals matched so far for this result, across all slots. It
                    // selects the stamp configuration, so the first matched seal uses
                    // m_StampConfigInfos[0], the second uses [1], and so on.
                    int flag = 0;

                    // 实现PDF的插入功能
                    List<PdfImage> pl = new List<PdfImage>();
                    // pl collects every image (signatures, co-signatures, seals) and pt every date
                    // text; both are drawn in one PdfSign call.
                    List<PdfText> pt = new List<PdfText>();
                    // Each slot i is compared against every signature, co-signature and seal. A
                    // slot can collect several items, and all of them end up in the output.
                    for (int i = 0; i < signDTO.AuditRoles.Count; i++)
                    {
                        foreach (SignInfo signInfo in resultSignInfo)
                        {
                            // 签字匹配
                            if (signInfo.RoleName + "签名" == signDTO.AuditRoles[i] ||
                                signInfo.RoleName == signDTO.AuditRoles[i])
                            {
                                        // Matches slots named either the role name or the role
                                        // name followed by "签名". The position is shifted in place
                                        // inside signDTO, so any later match on the same slot
                                        // starts from the already shifted point.
                                        signDTO.PositionXs[i] += borderConfig.m_SignConfigInfo.CorrectPosX;
                                        signDTO.PositionYs[i] += borderConfig.m_SignConfigInfo.CorrectPosY;

                                        // 偏转角度小于0.1度，不进行旋转操作
                                        if (borderConfig.m_SignConfigInfo.Angle < 0.1)
                                        {
                                            // 调整起点位置，因为ACAD旋转以左下角为起点进行旋转
                                            signDTO.PositionXs[i] -= borderConfig.m_SignConfigInfo.Width / 2.0;
                                            // Worked example for an unrotated image: slot X 100,
                                            // CorrectPosX 1, Width 20 gives 100 + 1 − 10 = 91 as
                                            // the X passed to PdfImage.
                                            signDTO.PositionYs[i] -= borderConfig.m_SignConfigInfo.Height / 2.0;
                                        }
                                        else
                                        {
                                            // With a rotation angle of 0.1 or more, the half sizes
                                            // swap axes: Width 20 and Height 8 subtract 4 from X
                                            // and 10 from Y.
                                            signDTO.PositionXs[i] -= borderConfig.m_SignConfigInfo.Height / 2.0;
                                            signDTO.PositionYs[i] -= borderConfig.m_SignConfigInfo.Width / 2.0;
                                        }

                                        // 具体签字元素插入
                                        PdfImage pi = new PdfImage(signInfo.LocalPath, (float)borderConfig.m_SignConfigInfo.Width,
                                            (float)borderConfig.m_SignConfigInfo.Height, (float)signDTO.PositionXs[i],
                                            (float)signDTO.PositionYs[i], (float)borderConfig.m_SignConfigInfo.Angle);

                                        // The image is drawn with the configured width, height and
                                        // angle rather than the bitmap's own size.
                                        pl.Add(pi);
                            }
                            // Date slots are named with the role name followed by "日期" or "签名日期".
                            // The date text gets only the correction shift, with no centering, and
                            // uses the signature Height as its font size.
                            if (signInfo.RoleName + "日期" == signDTO.AuditRoles[i] ||
                                signInfo.RoleName + "签名日期" == signDTO.AuditRoles[i])
                            {
                                signDTO.PositionXs[i] += borderConfig.m_SignConfigInfo.CorrectPosX;
                                signDTO.PositionYs[i] += borderConfig.m_SignConfigInfo.CorrectPosY;
                                // Text uses the font file simhei.ttf, the date formatted earlier
                                // as yyyy/MM/dd, and the same angle as the signature images.
                                PdfText dt = new PdfText(signInfo.Date, "simhei.ttf", (float)borderConfig.m_SignConfigInfo.Height, 0,
                                    (float)signDTO.PositionXs[i], (float)signDTO.PositionYs[i], (float)borderConfig.m_SignConfigInfo.Angle);

                                pt.Add(dt);
                            }
                        }

                        // Co-signatures use their own configuration, m_CoSignConfigInfo, but the
                        // same shift, center and insert steps as ordinary signatures.
                        foreach (CoSignInfo signInfo in coSignInfo)
                        {
                            // A co-signature is used only when its DrawingCode contains this
                            // result's Code as a substring, so one record can apply to several
                            // drawings whose codes it includes.
                            if (signInfo.DrawingCode.Contains(resultDTO.Code) == false)
                                continue;
                            // 签字匹配
                            if (signInfo.Major + "签名" == signDTO.AuditRoles[i] ||
                                signInfo.RoleName + "签名" == signDTO.AuditRoles[i])
                            {
                                // Matches slots named after the signer's major or the role name,
                                // each followed by "签名".
                                signDTO.PositionXs[i] += borderConfig.m_CoSignConfigInfo.CorrectPosX;
                                signDTO.PositionYs[i] += borderConfig.m_CoSignConfigInfo.CorrectPosY;
                                // 偏转角度小于0.1度，不进行旋转操作
                                if (borderConfig.m_CoSignConfigInfo.Angle < 0.1)
                                {
                                    // 调整起点位置，因为ACAD旋转以左下角为起点进行旋转
                                    signDTO.PositionXs[i] -= borderConfig.m_CoSignConfigInfo.Width / 2.0;
                                    signDTO.PositionYs[i] -= borderConfig.m_CoSignConfigInfo.Height / 2.0;
                                }
                                else
                                {
                                    // The rotated case swaps half-height and half-width, exactly
                                    // as for ordinary signatures.
                                    signDTO.PositionXs[i] -= borderConfig.m_CoSignConfigInfo.Height / 2.0;
                                    signDTO.PositionYs[i] -= borderConfig.m_CoSignConfigInfo.Width / 2.0;
                                }

                                // 具体签字元素插入
                                PdfImage pi = new PdfImage(signInfo.LocalPath, (float)borderConfig.m_CoSignConfigInfo.Width,
                                    (float)borderConfig.m_CoSignConfigInfo.Height, (float)signDTO.PositionXs[i],
                                    (float)signDTO.PositionYs[i], (float)borderConfig.m_CoSignConfigInfo.Angle);

                                pl.Add(pi);
                            }
                            // Co-signature dates match on the role name with "日期" or the major
                            // with "签名日期", and are placed with only the co-signature correction
                            // applied.
                            if (signInfo.RoleName + "日期" == signDTO.AuditRoles[i] ||
                                signInfo.Major + "签名日期" == signDTO.AuditRoles[i])
                            {
                                signDTO.PositionXs[i] += borderConfig.m_CoSignConfigInfo.CorrectPosX;
                                signDTO.PositionYs[i] += borderConfig.m_CoSignConfigInfo.CorrectPosY;
                                PdfText dt = new PdfText(signInfo.Date, "simhei.ttf", (float)borderConfig.m_CoSignConfigInfo.Height, 0,
                                    (float)signDTO.PositionXs[i], (float)signDTO.PositionYs[i], (float)borderConfig.m_CoSignConfigInfo.Angle);

                                pt.Add(dt);
                            }
                        }

                        // Seals are considered only when the seal branch above ran; the
                        // productStamp lookup then supplies this result's ordered main seals.
                        if (GlobalData.IsStamp.CompareTo("是") == 0)
                        {
                            // 图章签字
                            List<StampInfo> productStamps;
                            // Results without any seal record fall back to an empty list, so no
                            // seal is placed on them.
                            if (!productStamp.TryGetValue(resultDTO.ID, out productStamps))
                                productStamps = new List<StampInfo>();
                            foreach (var stamp in productStamps)
                            {
                                // Slots match main seals by their generated name, e.g. a slot
                                // named "图章2" takes the second seal record of this product.
                                if (stamp.Name == signDTO.AuditRoles[i])
                                {
                                    // newX and newY are the slot position plus the seal
                                    // correction, taken before any centering. They serve only as
                                    // the anchor for the child seals; the main seal image is drawn
                                    // from the slot position minus its half-size offset.
                                    double newX = signDTO.PositionXs[i] + borderConfig.m_StampConfigInfos[flag].CorrectPosX;
                                    double newY = signDTO.PositionYs[i] + borderConfig.m_StampConfigInfos[flag].CorrectPosY;

                                    // 偏转角度小于0.1度，不进行旋转操作
                                    if (borderConfig.m_StampConfigInfos[flag].Angle < 0.1)
                                    {
                                        // 调整起点位置，因为ACAD旋转以左下角为起点进行旋转
                                        signDTO.PositionXs[i] -= borderConfig.m_StampConfigInfos[flag].Width / 2.0;
                                        signDTO.PositionYs[i] -= borderConfig.m_StampConfigInfos[flag].Height / 2.0;
                                    }
                                    else
                                    {
                                        signDTO.PositionXs[i] -= borderConfig.m_StampConfigInfos[flag].Height / 2.0;
                                        signDTO.PositionYs[i] -= borderConfig.m_StampConfigInfos[flag].Width / 2.0;
                                    }

                                    // 具体签字元素插入
                                    PdfImage pi = new PdfImage(stamp.LocalPath, (float)borderConfig.m_StampConfigInfos[flag].Width,
                                        (float)borderConfig.m_StampConfigInfos[flag].Height, (float)signDTO.PositionXs[i],
                                        (float)signDTO.PositionYs[i], (float)borderConfig.m_StampConfigInfos[flag].Angle);

                                    // The main seal's position shift persists in signDTO, just as
                                    // with the signature shifts.
                                    pl.Add(pi);

                                    //剩余图章
                                    int i2 = 0;
                                    // The i2-th child seal uses the i2-th child configuration of
                                    // the current stamp entry, so child seals and child
                                    // configurations are paired by order.
                                    foreach (var subStamp in stamp.ChildStampInfo)
                                    {
                                        double newX2 = newX;
                                        double newY2 = newY;

                                        // 偏转角度小于0.1度，不进行旋转操作
                                        if (borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Angle < 0.1)
                                        {
                                            // Each child is placed from the anchor minus half its
                                            // size and its PointX/PointY offset. For example,
                                            // anchor X 200, Width 30 and PointX 5 give 200 − (15 +
                                            // 5) = 180.
                                            newX2 -= borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Width / 2.0 +
                                                     borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].PointX;
                                            newY2 -= borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Height / 2.0 +
                                                     borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].PointY;
                                        }
                                        else
                                        {
                                            newX2 -= borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Height / 2.0 +
                                                     borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].PointX;
                                            newY2 -= borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Width / 2.0 +
                                                     borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].PointY;
                                        }

                                        // 具体签字元素插入
                                        pi = new PdfImage(subStamp.LocalPath, (float)borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Width,
                                            (float)borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Height, (float)newX2,
                                            (float)newY2, (float)borderConfig.m_StampConfigInfos[flag].ChildStampConfigInfos[i2].Angle);

                                        pl.Add(pi);

                                        i2++;
                                    }

                                    // Moves on to the next stamp configuration; the counter is not
                                    // reset between slots, only between results.
                                    flag++;
                                }
                            }
                        }
                    }

                    //先清除原来PDF数据
                    if (File.Exists(filePathOut))
                    {
                        // Any previous signed output is removed before writing, so a rerun never
                        // merges onto an old file.
                        File.Delete(filePathOut);
                    }

                    // The page is set up from the paper size in the frame data; PdfSign reads the
                    // source PDF and writes the signed copy with all collected images and texts.
                    PdfOperate opt = new PdfOperate((float)signDTO.PaperWidth, (float)signDTO.PaperHeight);
                    opt.PdfSign(filePath, filePathOut, pl, pt);

                    // Shows the bar again after this result so that the next iteration's progress
                    // update is visible.
                    stateProgressBar.Show();
                }

                // Reached only after every result has been written successfully.
                stateProgressBar.ShowProcess(100, "已完成");
                return true;
            }
            catch (Exception e)
            {
                // On any failure the bar still jumps to 100 but shows the interrupted message, and
                // the alert carries the exception text after the "签名异常：" prefix.
                stateProgressBar.ShowProcess(100, "已中断");
                Application.ShowAlertDialog("签名异常：" + e.Message);
                return false;
            }
        }

    }
}
