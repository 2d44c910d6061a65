/*
 * Opens drawings and their attached files chosen in the project lists and trees, downloading them
 * from the server when a local copy is missing or must be refreshed. Each entry point reads a DTO
 * from the Tag of a ListViewItem or TreeNode and works out a local path. For DWG files it either
 * brings an already open document to the front or opens the local copy in the CAD host, and
 * usually records it in CacheTool; other file types go to the shell through Process.Start. When a
 * fresh copy is needed while the drawing is open, the code sets CADReactor.m_UserDel, closes and
 * discards the document, and waits until the flag is cleared before deleting and re-downloading.
 * Every method that sets m_UserDel also clears it in its catch block. AddNewFolder creates a
 * uniquely named folder on the server, then on disk, then in the tree, and starts label editing on
 * the new node.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

using MelleRia.Common.Base;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 另存值固定。点击视图文件，打开对应图纸。
        /// （已提交的文件，一律下载最新，覆盖旧文件。）
        /// （在线修改就直接对保存路径下的文件做修改！）
        /// </summary>
        /// <param name="currentItem">视图区视图项</param>
        /// <param name="IsResult">是否成果文件</param>
        /// <param name="IsReadOnly">是否以只读形式打开</param>
        /// <param name="IsViewVersion">是否查看文件版本（即以服务器命名规则下载该版本文件，然后将该文件打开，若文件存在直接打开）</param>
        /// <param name="IsDelLacal">是否强制刷新本地文件，即服务器上文件替换本地文件，然后打开！！！！！</param>
        public static void OpenDrawing(ListViewItem currentItem, bool IsResult = false, bool IsReadOnly = false, bool IsViewVersion = false, bool IsDelLacal = false)
        {
            // The work splits on IsResult: result files carry a ResultDrawingDTO in the Tag, and
            // real design drawings carry a DrawingInfoDTO. Any exception is rethrown as a plain
            // Exception whose message is the inner message prefixed with the method name.
            try
            {
                if (currentItem == null)
                {
                    throw new Exception("当前选中项未空！");
                }
                // The item is selected and focused before any checks, so the list highlight moves
                // to the clicked entry even when opening fails later.
                currentItem.Selected = true;
                currentItem.Focused = true;
                if(IsResult)
                {
                    ResultDrawingDTO resultDTO = currentItem.Tag as ResultDrawingDTO;
                    if (resultDTO == null)
                    {
                        throw new Exception("选中的列表项没有绑定 ResultDrawingDTO 信息！");
                    }

                    // An empty mapped path stops here, before any download or delete touches the
                    // disk.
                    string localFile = FunctionTools.GetResultLocalPath(resultDTO.FilePath);

                    if (String.IsNullOrEmpty(localFile))
                    {
                        throw new Exception("路径为空！"); 
                    }

                    // The suffix is uppercased before comparing, so "dwg" and "Dwg" also take the
                    // CAD branch. A null Suffix throws here, and the catch block wraps that
                    // exception.
                    if (resultDTO.Suffix.ToUpper() == "DWG")
                    {
                        // When a version is viewed, the open-document check is skipped and doc
                        // stays null. The flow therefore always goes through the not-open branch,
                        // which downloads the version under its own file name instead of reusing
                        // an open working copy.
                        Document doc = IsViewVersion ? null : CADBase.IsDwgOpen(localFile);
                        if(doc != null)
                        {
                            // With IsDelLacal set, the open document must be closed before the
                            // file can be replaced. That is why the close comes before any
                            // File.Delete below.
                            if(IsDelLacal)
                            { 
                                CADBase.ActiveDocment(doc);//激活下
                                //（将文件写锁关闭，方便删除！关闭时删除本地文件。）（之前删除好像出问题而存在，删除后关闭cad报错再打开才删除，会导致删除误操作！）
                                CADReactor.m_UserDel = true;//删除本地文件标记打开！在附加的命令流中做删除操作！
                                // The flag must be set before CloseAndDiscard so that the close
                                // handling sees it. ResultDelete then drops this result from the
                                // cache, and the same entry is added back only after a successful
                                // reopen.
                                doc.CloseAndDiscard();//关闭文件的写锁！并在删除命令中会处理删除文件！
                                CacheTool.ResultDelete(resultDTO.ID);
                                // This thread polls every 100 ms until the flag is cleared. The
                                // loop has no timeout, so the method cannot continue while
                                // m_UserDel stays true.
                                do { Thread.Sleep(100); } while (CADReactor.m_UserDel);

                                // The close-time deletion may not have removed the file. Deleting
                                // it here ensures the download below writes a new copy.
                                if(File.Exists(localFile))
                                {
                                    File.Delete(localFile); //关闭写锁后，删除本地文件，但不一定会终止删除！
                                }

                                List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                                resultDTOs.Add(currentItem.Tag as ResultDrawingDTO);
                                // The target directory is everything before the last backslash:
                                // "D:\Prj\Res\A01.dwg" gives "D:\Prj\Res". A path with no
                                // backslash makes LastIndexOf return -1, and Substring then throws
                                // ArgumentOutOfRangeException.
                                ResultDTOsBindDownload(resultDTOs, localFile.Substring(0, localFile.LastIndexOf("\\")),true);

                                // Each pair of backslash characters becomes one, scanning left to
                                // right once, so "Prj\\Res" becomes "Prj\Res". A run of three
                                // backslashes becomes two.
                                localFile = localFile.Replace("\\\\", "\\");
                                // The drawing is reopened with the caller's IsReadOnly. Only when
                                // the host returns a document is it activated and put back into
                                // the cache.
                                doc = CADBase.OpenDwg(localFile, IsReadOnly);
                                if (doc != null)
                                {
                                    CADBase.ActiveDocment(doc);
                                    CacheTool.ResultAdd(resultDTO);
                                }
                            }
                            else
                            {
                                // Without IsDelLacal, an open drawing is only brought to the
                                // front; the local file is neither checked nor downloaded.
                                CADBase.ActiveDocment(doc);
                            }
                        }
                        else  //CAD文件未打开
                        {
                            // With IsDelLacal, the local copy is deleted and downloaded again
                            // whether it exists or not. IsViewVersion is not consulted in this
                            // branch, so the working file name is used.
                            if (IsDelLacal)
                            {
                                //强制刷新附属文件
                                if (File.Exists(localFile))
                                {
                                    File.Delete(localFile); //关闭写锁后，删除本地文件，但不一定会终止删除！
                                }

                                List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                                resultDTOs.Add(currentItem.Tag as ResultDrawingDTO);
                                ResultDTOsBindDownload(resultDTOs, localFile.Substring(0, localFile.LastIndexOf("\\")), true);
                            }
                            else //直接打开
                            {
                                // Without IsDelLacal, an existing local file is opened as it is.
                                // The server is contacted only when a version is viewed or the
                                // file is missing.
                                if (IsViewVersion || !File.Exists(localFile))
                                {
                                    ResultDrawingDTO drawingInfo = currentItem.Tag as ResultDrawingDTO;
                                    string locatePath = localFile.Substring(0, localFile.LastIndexOf("\\"));
                                    if (IsViewVersion)
                                    {
                                        // ResultDTOsDownloadVersion is called each time
                                        // IsViewVersion is set, even when a file for that version
                                        // is already on disk.
                                        ResultDTOsDownloadVersion(drawingInfo, locatePath); //服务器命名规则 构建 dwg 文件路径！

                                        // The version file name is built here on its own, e.g.
                                        // Code "A01" and Version "3" under "D:\Prj\Res" give
                                        // "D:\Prj\Res\A01_3.dwg". It must match the name the
                                        // download above writes.
                                        localFile = locatePath + "\\" + drawingInfo.Code + "_" + drawingInfo.Version + ".dwg"; //子图文件版本命名规则！
                                    }
                                    else
                                    {
                                        List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                                        resultDTOs.Add(currentItem.Tag as ResultDrawingDTO);
                                        ResultDTOsBindDownload(resultDTOs, locatePath, true);
                                    }
                                }
                            }

                            localFile = localFile.Replace("\\\\", "\\");
                            doc = CADBase.OpenDwg(localFile, IsReadOnly);
                            // A version file is opened but is not activated or added to the cache
                            // by this call, so only working copies are recorded here.
                            if (doc != null && !IsViewVersion)
                            {
                                CADBase.ActiveDocment(doc);
                                CacheTool.ResultAdd(resultDTO);
                            }
                        }
                    }
                    else
                    {
                        // Non-DWG results are downloaded only when missing, so an existing local
                        // copy is opened as it is. It is stored under the server naming rule
                        // Code_Version.Suffix, as the download below names it.
                        localFile = localFile.Substring(0, localFile.LastIndexOf("\\")) + "\\" + resultDTO.Code + "_" + resultDTO.Version + "." + resultDTO.Suffix;
                        // The file is fetched only when it is missing; its directory is created
                        // first so that the download has a place to write.
                        if (!File.Exists(localFile))
                        {
                            //本地目录相关
                            string localPath = localFile.Substring(0, localFile.LastIndexOf("\\"));
                            string prjLocate = localPath.Substring(0, localPath.LastIndexOf("\\"));
                           
                            if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);
                            //远程目录相关
                        
                            List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                            resultDTOs.Add(currentItem.Tag as ResultDrawingDTO);
                            // The directory passed here is the same localPath computed above, now
                            // holding the Code_Version name.
                            ResultDTOsBindDownloadNew(resultDTOs, localFile.Substring(0, localFile.LastIndexOf("\\")),true,true);
                           
                        }

                        // The file path is given to Process.Start, so the system opens the file
                        // with whatever program it associates with the extension. Nothing waits
                        // for that program or checks its result.
                        System.Diagnostics.Process.Start(localFile);
                    } 
                }
                else //真实文件
                {
                    // If the Tag is not a DrawingInfoDTO, drawingInfo is null and the next line
                    // throws; the catch block wraps that exception.
                    DrawingInfoDTO drawingInfo = currentItem.Tag as DrawingInfoDTO;

                    string localFile = FunctionTools.GetSellaNixLocalPath(drawingInfo.FilePath);

                    if (String.IsNullOrEmpty(localFile))
                    {
                        throw new Exception("路径为空！"); 
                    }

                    // A non-empty FileID marks a drawing that is already on the server. It is
                    // downloaded together with its external references before opening. Both
                    // download calls take drawingInfo by ref, so they can replace the object used
                    // for Branch and the cache below.
                    if (!String.IsNullOrEmpty(drawingInfo.FileID))//已经上传过
                    {
                        if (IsViewVersion)
                        {
                            DownloadVersionDrawingWithXref(ref drawingInfo);//用准确匹配打开，方便参照文件的链接可以打开！
                        }
                        else
                        {
                            DownloadDrawingWithXref(ref drawingInfo,currentItem,true);
                        }
                    }
                    else
                    {
                        // A drawing that was never uploaded has nothing to download, so it can
                        // only be opened from disk. A missing local file is an error.
                        if (!File.Exists(localFile))
                        {
                            throw new Exception("未上传图纸 " + drawingInfo.Name + ".dwg 本地文件不存在！"); 
                        }
                    }

                    // Branch rules override the caller's IsReadOnly. Researching is always read
                    // only. Drafting is read only unless Designer matches the current user name
                    // exactly (case-sensitive); Designer is read from the item's Tag, not from the
                    // possibly refreshed drawingInfo. Other branches keep the caller's value.
                    switch (drawingInfo.Branch)
                    {
                        case BranchTypes.Drafting: //设计分支时，如不是自己区打开的图，则强制设置为只读模式！
                            if(!(currentItem.Tag as DrawingInfoDTO).Designer.Equals(GlobalData.CurUserDTO.UserName)) IsReadOnly = true;
                            break;
                        case BranchTypes.Researching: //研究分支
                            IsReadOnly = true;
                            break;
                    }

                    localFile = localFile.Replace("\\\\", "\\");
                    // An already open document is reused as it is, so the read-only decision above
                    // only takes effect when the file is freshly opened.
                    Document doc = CADBase.IsDwgOpen(localFile);
                    if(doc == null)
                    {
                        doc = CADBase.OpenDwg(localFile, IsReadOnly);
                    }
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                        // Design drawings are recorded with DrawingAdd, while result files above
                        // use ResultAdd.
                        CacheTool.DrawingAdd(drawingInfo);
                    }
                }
            }
            catch (Exception e)
            {
                // Clearing the flag here ensures that a failure during the close-and-wait step
                // does not leave it set for the next open.
                CADReactor.m_UserDel = false;
                throw new Exception("OpenDrawing异常："+e.Message);
            }
        }

        /// <summary>
        /// Opens a plot output of a result drawing. fileType 1, 2 and 3 select .pdf, .plt and .dwf;
        /// the local copy is always deleted, downloaded again and given to the shell. Any other
        /// fileType skips the download and ends in the download-failure exception.
        /// </summary>
        public static void OpenPlotFile(ListViewItem currentItem, int fileType)
        {
            try
            {
                if (currentItem == null)
                {
                    throw new Exception("当前选中项未空！");
                }
                currentItem.Selected = true;
                currentItem.Focused = true;

                ResultDrawingDTO resultDTO = currentItem.Tag as ResultDrawingDTO;
                if (resultDTO == null)
                {
                    throw new Exception("选中的列表项没有绑定 ResultDrawingDTO 信息！");
                }

                // The extension is changed whatever its case; the rest of the path keeps its case.
                string localFile = FunctionTools.GetResultLocalPath(resultDTO.FilePath);
                if (fileType == 1) //pdf 后缀
                {
                    // ChangeExtension replaces what follows the last dot, e.g.
                    // "D:\Prj\Res\A01.dwg" with fileType 2 becomes "D:\Prj\Res\A01.plt".
                    localFile = Path.ChangeExtension(localFile, ".pdf");
                }

                if (fileType == 2) //plt 后缀
                {
                    localFile = Path.ChangeExtension(localFile, ".plt");
                }

                if (fileType == 3) //dwf 后缀
                {
                    localFile = Path.ChangeExtension(localFile, ".dwf");
                }

                // ChangeExtension returns a null or empty path unchanged, so this check still
                // catches an empty mapping.
                if (String.IsNullOrEmpty(localFile))
                {
                    throw new Exception("路径为空！");
                }

                // Deleting first forces a fresh download on every call. If another program holds
                // the file open, File.Delete throws, and the catch block wraps that exception.
                if (File.Exists(localFile)) 
                {
                    File.Delete(localFile);
                }

                if (!File.Exists(localFile))
                {
                    string localPath = localFile.Substring(0, localFile.LastIndexOf("\\"));
                  
                    string prjLocate = localPath.Substring(0, localPath.LastIndexOf("\\"));
                   
                    // The directory is created before the download so that the target path can be
                    // written.
                    if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

                    if (fileType == 1) //pdf 后缀
                    {
                       ServerProjectData.DownloadFile(resultDTO.PDFFileID, localFile);
                    }

                    if (fileType == 2) //plt 后缀
                    {
                        ServerProjectData.DownloadFile(resultDTO.PDFFileID, localFile);
                    }

                    if (fileType == 3) //dwf 后缀
                    {
                        ServerProjectData.DownloadFile(resultDTO.PDFFileID, localFile);
                    }

                    // The download result is judged only by whether the file now exists. The error
                    // message names the drawing's Code followed by ".dwg", not the plot file.
                    if (!File.Exists(localFile))
                    {
                        throw new Exception("图纸\"" + resultDTO.Code + ".dwg\"打印文件下载失败！");
                    }  
                }
                System.Diagnostics.Process.Start(localFile);
            }
            catch (Exception e)
            {
                throw new Exception("OpenPlotFile异常：" + e.Message);
            }
        }

        /// <summary>
        /// Opens a result file from a tree node. FilePath is already a local path, so no mapping is
        /// applied. DWG files are opened in the CAD host and other files go to the shell.
        /// </summary>
        public static void OpenFileElectricity(TreeNode curNode)
        {
            try
            {
                if (curNode == null)
                {
                    throw new Exception("当前选中项未空！");
                }

                ResultDrawingDTO resultDTO = curNode.Tag as ResultDrawingDTO;
                if (resultDTO == null)
                {
                    throw new Exception("选中的列表项没有绑定 ResultDrawingDTO 信息！");
                }

                String localFile = resultDTO.FilePath; //路径在树插节点是就指向的本院文件夹位置！无成果文件意义！

                if (String.IsNullOrEmpty(localFile))
                {
                    throw new Exception("路径为空！");
                }

                // With no MainFileID and no local file, there is nothing to download. After the
                // user confirms, a new drawing is saved at FilePath in the DWG 2007 format
                // (AC1021) and the method returns. If the local file exists, the normal open path
                // below is used.
                if (String.IsNullOrEmpty(resultDTO.MainFileID))
                {
                    if (!File.Exists(localFile))
                    {
                        DialogResult dr = MessageBox.Show("当前选中的文件，在本地以及服务器都未发现其对应的附件，是否创建对应DWG？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        if (dr != DialogResult.OK) return;

                        MessageBox.Show("自动创建后，务必记得上传！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        Document doc = CADBase.NewDwg();
                        doc.Database.SaveAs(resultDTO.FilePath, true, DwgVersion.AC1021, doc.Database.SecurityParameters);
                        return;
                    }
                }

                // For DWG, an open document is brought to the front. Otherwise the file is
                // downloaded only when it is missing and then opened as editable. ResultNodeAdd
                // records the node in both cases.
                if (resultDTO.Suffix.ToUpper() == "DWG")
                {
                    Document doc = CADBase.IsDwgOpen(localFile);
                    if(doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                    }
                    else
                    {
                        if (!File.Exists(localFile))
                        {
                            List<ResultDrawingDTO> resultList = new List<ResultDrawingDTO>();
                            resultList.Add(resultDTO);
                            // A false return counts as failure. A successful download switches the
                            // node's normal and selected icons to image 4.
                            bool bFlag = ResultDTOsBindDownload(resultList, Path.GetDirectoryName(localFile),true);
                            if (bFlag)
                            {
                                curNode.ImageIndex = 4;
                                curNode.SelectedImageIndex = 4;
                            }
                            else
                            {
                                throw new Exception("下载失败！"); 
                            }
                        }

                        // The file is opened only if it is present after the optional download,
                        // and it is cached only when the host returns a document.
                        if (File.Exists(localFile))
                        {
                            localFile = localFile.Replace("\\\\", "\\");
                            doc = CADBase.OpenDwg(localFile, false);
                            if (doc != null)
                            {
                                CADBase.ActiveDocment(doc);
                                CacheTool.ResultAdd(resultDTO);
                            }
                        }
                    }

                    CacheTool.ResultNodeAdd(curNode);
                }
                else
                {
                    // Non-DWG files are deleted and downloaded again on every click, and they are
                    // passed to the shell only when the download reports success.
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }

                    List<ResultDrawingDTO> resultList = new List<ResultDrawingDTO>();
                    resultList.Add(resultDTO);
                    bool bFlag = ResultDTOsBindDownload(resultList, localFile.Substring(0,localFile.LastIndexOf("\\")),true);
                    if (bFlag)
                    {
                        System.Diagnostics.Process.Start(localFile);
                    }
                    else
                    {
                        throw new Exception("下载失败！"); 
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("OpenFileElectricity异常：" + e.Message);
            }
        }

        /// <summary>
        /// Always refreshes a fetched result from the server and opens DWG files read only. The
        /// current MainFileID is first obtained from UpdateFetchResult, any open copy is closed and
        /// discarded, and the file is then downloaded again.
        /// </summary>
        public static void OpenFetchFileElectricity(TreeNode curNode)
        {
            try
            {
                if (curNode == null)
                {
                    throw new Exception("当前选中项未空！");
                }

                ResultDrawingDTO resultDTO = curNode.Tag as ResultDrawingDTO;
                if (resultDTO == null)
                {
                    throw new Exception("选中的列表项没有绑定 ResultDrawingDTO 信息！");
                }

                String localFile = resultDTO.FilePath; //路径在树插节点是就指向的本院文件夹位置！无成果文件意义！

                if (String.IsNullOrEmpty(localFile))
                {
                    throw new Exception("路径为空！");
                }

                // Only MainFileID is copied from the server's answer into the node's DTO, which is
                // the object handed to the download below. A null answer throws, and the catch
                // block wraps that exception.
                ResultDrawingDTO result = ServerProjectData.UpdateFetchResult(resultDTO.ID);
                resultDTO.MainFileID = result.MainFileID;

                if (resultDTO.Suffix.ToUpper() == "DWG")
                {
                    Document doc = CADBase.IsDwgOpen(localFile);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);

                        // The close-and-wait sequence runs only when the drawing is open; a closed
                        // drawing's local file is left for the download below to replace.
                        CADReactor.m_UserDel = true;//删除本地文件标记打开！在附加的命令流中做删除操作！
                        doc.CloseAndDiscard();//关闭文件的写锁！并在删除命令中会处理删除文件！
                        CacheTool.ResultDelete(resultDTO.ID);
                        do { Thread.Sleep(100); } while (CADReactor.m_UserDel);

                        if (File.Exists(localFile))
                        {
                            File.Delete(localFile); //关闭写锁后，删除本地文件，但不一定会终止删除！
                        }
                    }

                    List<ResultDrawingDTO> resultList = new List<ResultDrawingDTO>();
                    resultList.Add(resultDTO);
                    ResultDTOsBindDownload(resultList, localFile.Substring(0, localFile.LastIndexOf("\\")), true);

                    localFile = localFile.Replace("\\\\", "\\");
                    // The drawing is always opened read only here, whatever branch or user.
                    doc = CADBase.OpenDwg(localFile, true);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                        CacheTool.ResultAdd(resultDTO);
                    }
                }
                else
                {
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }

                    List<ResultDrawingDTO> resultList = new List<ResultDrawingDTO>();
                    resultList.Add(resultDTO);
                    ResultDTOsBindDownload(resultList, localFile.Substring(0, localFile.LastIndexOf("\\")), true);
                    // The file is given to the shell without checking the download result.
                    System.Diagnostics.Process.Start(localFile);
                }
            }
            catch (Exception e)
            {
                CADReactor.m_UserDel = false;
                throw new Exception("OpenFetchFileElectricity异常：" + e.Message);
            }
        }

        /// <summary>
        /// Opens a result file from a tree node for review. For DWG it closes any open copy, or
        /// deletes the local file when the drawing is not open, downloads only if the file is then
        /// missing, opens it read only and records it with AuditResultAdd.
        /// </summary>
        public static void OpenAuditFileElectricity(TreeNode curNode)
        {
            try
            {
                if (curNode == null)
                {
                    throw new Exception("当前选中项未空！");
                }

                ResultDrawingDTO resultDTO = curNode.Tag as ResultDrawingDTO;
                if (resultDTO == null)
                {
                    throw new Exception("选中的列表项没有绑定 ResultDrawingDTO 信息！");
                }

                String localFile = resultDTO.FilePath; //路径在树插节点是就指向的本院文件夹位置！无成果文件意义！

                if (String.IsNullOrEmpty(localFile))
                {
                    throw new Exception("路径为空！");
                }

                if (resultDTO.Suffix.ToUpper() == "DWG")
                {
                    Document doc = CADBase.IsDwgOpen(localFile);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);

                        // There is no ResultDelete here, unlike the fetch path, because audit
                        // files are tracked through AuditResultAdd.
                        CADReactor.m_UserDel = true;//删除本地文件标记打开！在附加的命令流中做删除操作！
                        doc.CloseAndDiscard();//关闭文件的写锁！并在删除命令中会处理删除文件！
                        do { Thread.Sleep(100); } while (CADReactor.m_UserDel);
                    }
                    else
                    {
                        if (File.Exists(localFile))
                        {
                            File.Delete(localFile); //关闭写锁后，删除本地文件，但不一定会终止删除！
                        }
                    }

                    // If the close-time deletion left the file in place, no download happens and
                    // the existing copy is reopened.
                    if (!File.Exists(localFile))
                    {
                        List<ResultDrawingDTO> resultList = new List<ResultDrawingDTO>();
                        resultList.Add(resultDTO);
                        ResultDTOsBindDownload(resultList, Path.GetDirectoryName(localFile), true);
                    }

                    localFile = localFile.Replace("\\\\", "\\");
                    doc = CADBase.OpenDwg(localFile, true);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                        // Audit opens are recorded separately from normal result opens.
                        CacheTool.AuditResultAdd(resultDTO);
                    }
                }
                else
                {
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }

                    List<ResultDrawingDTO> resultList = new List<ResultDrawingDTO>();
                    resultList.Add(resultDTO);
                    ResultDTOsBindDownload(resultList, Path.GetDirectoryName(localFile), true);
                    System.Diagnostics.Process.Start(localFile);
                }
            }
            catch (Exception e)
            {
                CADReactor.m_UserDel = false;
                throw new Exception("OpenAuditFileElectricity异常：" + e.Message);
            }
        }

        /// <summary>
        /// Opens a project input document bound as DocResItemDTO. A null item returns silently, and
        /// other problems are shown in message boxes before returning. The file is downloaded
        /// directly by FileID, and the download result is not checked before opening.
        /// </summary>
        public static void OpenProjectInputFile(ListViewItem currentItem)
        {
            try
            {
                if (currentItem == null)
                {
                    return;
                }
                currentItem.Selected = true;
                currentItem.Focused = true;

                DocResItemDTO docResDTO = currentItem.Tag as DocResItemDTO;
                if (docResDTO == null)
                {
                    MessageBox.Show("选中的列表项没有绑定 DocResItemDTO 信息！");
                    return;
                }

                // The FileID download below writes to this same local path.
                string localFile = FunctionTools.GetSellaNixLocalPath(docResDTO.FilePath); //已经上传过，其实上传路径和本地路径是一样的！

                if (String.IsNullOrEmpty(localFile))
                {
                    MessageBox.Show("路径为空！");
                    return;
                }

                if (docResDTO.Suffix.ToUpper() == "DWG")
                {
                    Document doc = CADBase.IsDwgOpen(localFile);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                    }
                    else
                    {
                        // The file is deleted before the download so that the copy opened is the
                        // server's. A locked file makes Delete throw, and the exception reaches
                        // the catch.
                        if (File.Exists(localFile)) { File.Delete(localFile); }

                        bool bFlag = ServerProjectData.DownloadFile(docResDTO.FileID, localFile);
                        // The document is opened as editable; its return value is not activated or
                        // cached here.
                        doc = CADBase.OpenDwg(localFile, false);
                    }
                }
                else
                {
                    if (File.Exists(localFile)) { File.Delete(localFile); }

                    bool bFlag = ServerProjectData.DownloadFile(docResDTO.FileID, localFile);
                    System.Diagnostics.Process.Start(localFile);
                }
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 打开审核文件！
        /// </summary>
        /// <param name="resultDTO"></param>
        /// <returns></returns>
        public static bool OpenAuditDrawing(ResultDrawingDTO resultDTO)
        {
            // Returns true whenever no exception occurs, even if the host opens no document.
            // Errors, including a null resultDTO, are shown in a message box and give false.
            try
            {
                string localFile = FunctionTools.GetResultLocalPath(resultDTO.FilePath);

                if (String.IsNullOrEmpty(localFile))
                {
                    MessageBox.Show("路径为空！");
                    return false;
                }

                if (resultDTO.Suffix.ToUpper()=="DWG")
                {
                    // For DWG, the local copy is always discarded: an open document is closed
                    // through the flag-and-wait sequence, and otherwise the file is deleted
                    // directly.
                    Document doc = CADBase.IsDwgOpen(localFile);
                    if(doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                        //（将文件写锁关闭，方便删除！关闭时删除本地文件。）（之前删除好像出问题而存在，删除后关闭cad报错再打开才删除，会导致删除误操作！）
                        CADReactor.m_UserDel = true;//删除本地文件标记打开！在附加的命令流中做删除操作！
                        doc.CloseAndDiscard();//关闭文件的写锁！并在删除命令中会处理删除文件！
                        do { Thread.Sleep(100); } while (CADReactor.m_UserDel);
                    }
                    else
                    {
                        if(File.Exists(localFile))
                        {
                            File.Delete(localFile); //关闭写锁后，删除本地文件，但不一定会终止删除！
                        }
                    }

                    if (!File.Exists(localFile))
                    {
                        //本地目录相关
                        string localPath = localFile.Substring(0, localFile.LastIndexOf("\\"));
                        string prjLocate = localPath.Substring(0, localPath.LastIndexOf("\\"));
                       
                        // The directory is created before the download because the mapped path may
                        // point into a folder that does not exist yet.
                        if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

                        //远程目录相关
                        
                        List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                        resultDTOs.Add(resultDTO);
                        bool bFlag = ResultDTOsBindDownload(resultDTOs, localFile.Substring(0, localFile.LastIndexOf("\\")),true);
                        // A failed download stops the method here with false, before any attempt
                        // to open.
                        if(!bFlag)
                        {
                            throw new Exception("下载文件失败！"); 
                        }
                    }

                    // The existence check also covers the case where the close-time deletion kept
                    // the file and no download ran.
                    if (File.Exists(localFile))
                    {
                        //以审核模式打开！
                        doc = CADBase.OpenDwg(localFile, true);
                        if(doc != null)
                        {
                            CADBase.ActiveDocment(doc);
                        }
                    }
                }
                else
                {
                    //通过外部程序打开！
                    if (!File.Exists(localFile))
                    {
                        //本地目录相关
                        string localPath = localFile.Substring(0, localFile.LastIndexOf("\\"));
                        string prjLocate = localPath.Substring(0, localPath.LastIndexOf("\\"));
                       
                        if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

                        //远程目录相关
                        
                        List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                        resultDTOs.Add(resultDTO);
                        ResultDTOsBindDownload(resultDTOs, localFile.Substring(0, localFile.LastIndexOf("\\")),true);
                    }

                    System.Diagnostics.Process.Start(localFile);
                }

                return true;
            }
            catch(Exception e)
            {
                CADReactor.m_UserDel = false;
                MessageBox.Show(e.Message); return false;
            }
        }

        /// <summary>
        /// 打开审核文件！
        /// </summary>
        /// <param name="resultDTO"></param>
        /// <returns></returns>
        public static bool OpenAuditDrawingForCadCom(ResultDrawingDTO resultDTO)
        {
            // Behaves like OpenAuditDrawing for DWG up to the download, then opens through the
            // host's document collection directly behind a progress bar and does not activate the
            // document or record it in a cache. Non-DWG files are always deleted and downloaded
            // again.
            try
            {
                string localFile = FunctionTools.GetResultLocalPath(resultDTO.FilePath);

                if (String.IsNullOrEmpty(localFile))
                {
                    MessageBox.Show("路径为空！");
                    return false;
                }

                if (resultDTO.Suffix.ToUpper()=="DWG")
                {
                    Document doc = CADBase.IsDwgOpen(localFile);
                    if(doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                        //（将文件写锁关闭，方便删除！关闭时删除本地文件。）（之前删除好像出问题而存在，删除后关闭cad报错再打开才删除，会导致删除误操作！）
                        CADReactor.m_UserDel = true;//删除本地文件标记打开！在附加的命令流中做删除操作！
                        doc.CloseAndDiscard();//关闭文件的写锁！并在删除命令中会处理删除文件！
                        do { Thread.Sleep(100); } while (CADReactor.m_UserDel);
                    }
                    else
                    {
                        if(File.Exists(localFile))
                        {
                            File.Delete(localFile); //关闭写锁后，删除本地文件，但不一定会终止删除！
                        }
                    }

                    if (!File.Exists(localFile))
                    {
                        //本地目录相关
                        string localPath = localFile.Substring(0, localFile.LastIndexOf("\\"));
                        string prjLocate = localPath.Substring(0, localPath.LastIndexOf("\\"));
                       
                        if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

                        //远程目录相关
                        
                        List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                        resultDTOs.Add(resultDTO);
                        bool bFlag = ResultDTOsBindDownload(resultDTOs, localFile.Substring(0, localFile.LastIndexOf("\\")),true);
                        if(!bFlag)
                        {
                            throw new Exception("下载文件失败！"); 
                        }
                    }

                    if (File.Exists(localFile))
                    {
                        // The progress bar is shown and painted before the blocking open call.
                        // Update and the short sleep give it a chance to draw while the open call
                        // blocks the thread.
                        StateProgressBar processBar = new StateProgressBar(BarState.Init);
                        processBar.ShowProcess(50, "正在打开中，如果时间过长有可能是在修复中，请耐心等待！", null); processBar.Show(); processBar.Update(); Thread.Sleep(100);

                        //以审核模式打开！由于巨大图纸的图块修复需要时间！
                        CADBase.CadApp.Documents.Open(localFile, true, Type.Missing);

                        // Passing true as the second argument to Documents.Open above opens the
                        // file read only, without a password. Progress jumps from 50 to 90 only
                        // after that call returns.
                        processBar.ShowProcess(90, "图纸正在打开完毕！", null);
                        processBar.ShowProcess(100, "关闭", null);
                    }
                }
                else
                {
                    //避免打开图纸自动本次打开的图纸版本最新，所以删除文件！
                    try 
                    { 
                        // A failed delete usually means another program holds the file open. The
                        // exception is replaced by a message saying the latest version cannot be
                        // fetched.
                        if (File.Exists(localFile)) { File.Delete(localFile); } 
                    }
                    catch(Exception)
                    {
                        throw new Exception("文件已经被打开！无法获取最新版本！");
                    }

                    string localPath = localFile.Substring(0, localFile.LastIndexOf("\\"));
                    string prjLocate = localPath.Substring(0, localPath.LastIndexOf("\\"));
                    // The directory is created before the download writes into it.
                    if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

                    //远程目录相关

                    List<ResultDrawingDTO> resultList = new List<ResultDrawingDTO>();
                    resultList.Add(resultDTO);
                    ResultDTOsBindDownload(resultList, localFile.Substring(0, localFile.LastIndexOf("\\")),true);

                    // The download result is not checked before the file is given to the shell.
                    System.Diagnostics.Process.Start(localFile);
                }

                return true;
            }
            catch (Exception e)
            {
                CADReactor.m_UserDel = false;
                MessageBox.Show(e.Message); return false;
            }
        }

        /// <summary>
        /// 在当前节点下自动创建新文件夹，并开启节点编辑！
        /// </summary>
        /// <param name="currentNode"></param>
        public static void AddNewFolder(TreeNode currentNode)
        {
            try
            {
                // Walks up from the clicked node to the project node; that node's DTO supplies
                // Major and MajorCode. A node with no project ancestor, or a Tag that is not a
                // ProjectFolderDTO, throws, and the catch reports it as a failure.
                TreeNode curNode = currentNode; while ((curNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.Project) { curNode = curNode.Parent; }

                CoFolderDTO folderInfo = new CoFolderDTO();

                //使用默认命名，避免添加文件时无命名，fileName == null 会立即取消操作！！！！！！
                string folderName = "新建文件夹";

                //受cad对命名约束，最好是写个中文 L3区图纸目录命名可能有特殊符号！
                TreeNode curNodeCurr = currentNode.FirstNode;
                // Unique names: the children are scanned, and on a clash a counter is appended and
                // the scan restarts. With children "X" and "X1", where X is the default name, the
                // first scan matches "X" and tries "X1", the second matches and tries "X2", and
                // the third finds no clash.
                if (curNodeCurr != null)
                {
                    UInt16 ixNum = 1; string newFolderName = folderName;
                    while (curNodeCurr != null)
                    {
                        if (newFolderName.Equals(curNodeCurr.Text)) //发生重名
                        {
                            //重命名
                            newFolderName = folderName + ixNum.ToString();

                            //重启遍历！
                            curNodeCurr = currentNode.FirstNode; ixNum++;
                        }
                        else //遍历下一个
                        {
                            curNodeCurr = curNodeCurr.NextNode;
                        }
                    }
                    folderName = newFolderName;
                }

                // A null result from ReplaceSpecialCharacters cancels the whole operation
                // silently.
                if ((folderName = FunctionTools.ReplaceSpecialCharacters(folderName)) == null) return;
                folderInfo.Name = folderName;
                folderInfo.Major = (curNode.Tag as ProjectFolderDTO).Name;
                folderInfo.MajorCode = (curNode.Tag as ProjectFolderDTO).Code;
                // The local directory path is the parent's path plus a backslash and the sanitized
                // name.
                folderInfo.StrDirPath = (currentNode.Tag as ProjectFolderDTO).StrDirPath + "\\" + FunctionTools.ReplaceSpecialCharacters(folderInfo.Name);
                folderInfo.NodeType = NodeTypes.SelfFolder; //填充子节点类型参数！
                folderInfo.PrjID = PrjExploreHelper.m_prjExplorer.CurPrjID; //添加项目ID标识！

                // The server creates the folder first, under the parent's ID and in the Drafting
                // branch. A null answer returns before any local folder or tree node exists, so a
                // server failure leaves nothing behind.
                folderInfo = ServerProjectData.NewSelfFolderInfoToUri((currentNode.Tag as ProjectFolderDTO).ID, folderInfo , BranchTypes.Drafting);//默认在设计分支创建 多分支需要指定
                if (folderInfo == null) return; //服务器创建文件夹失败直接返回！

                FunctionTools.CreatFolder(folderInfo.StrDirPath, false); //创建本地文件夹路径！

                TreeNode node_1 = new TreeNode(); node_1.Text = folderName; node_1.Tag = folderInfo;
                // ExpandAll expands the whole subtree under the parent, not just one level.
                currentNode.Nodes.Add(node_1); if (!currentNode.IsExpanded) currentNode.ExpandAll();


                // LabelEdit must be on before BeginEdit, because TreeNode.BeginEdit throws
                // InvalidOperationException when the tree does not allow label editing.
                if (!(PrjExploreHelper.m_prjExplorer.PrjDesignTree.LabelEdit)) PrjExploreHelper.m_prjExplorer.PrjDesignTree.LabelEdit = true;

                PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode = node_1; node_1.BeginEdit(); //开启节点编辑！
            }
            catch (Exception)
            {
                // Any failure, including a server or tree error, is reported with the same
                // local-folder message.
                MessageBox.Show("在本地创建文件夹失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
