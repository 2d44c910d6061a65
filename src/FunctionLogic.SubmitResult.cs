/*
 * Submits checked design drawings as result drawings. First it validates each drawing file and
 * asks the user to confirm its layer settings. It then lets the user pick a result package and,
 * where configured, a monomer, and copies each drawing into the local result folder, rebuilding
 * its references, turning on configured layers and saving it. The chosen SubmitMode decides
 * whether originals are prepared under their Code, whether drawings are split through the Command
 * entry points, or both, and then which server records and files are created. Afterwards each
 * source drawing is given a new submitted version. tempGenerateDrawingDictionary links the copy
 * phase, the split call and the finally block, which closes every result drawing still open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using CacheTool = MelleRia.Common.Base.Tools.CacheTool;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 提交普通成品
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="checkedLVICollection"></param>
        /// <param name="isAllResult">是否分割全部（全部分解并关闭指定图层，然后再全部割除）</param>
        public static void StartResult( TreeNode currentNode, IList checkedLVICollection,bool isAllResult=false,bool isBackstage=false )
        {
            // Maps each drawing's Code to its local result dwg path. It is filled in the copy
            // loop, handed to the split entry points, and walked in finally to close the result
            // documents. Dictionary.Add throws if two checked drawings share a Code, and the catch
            // then reports the run as failed.
            Dictionary<string, string> tempGenerateDrawingDictionary = new Dictionary<string, string>();
            // One progress dialog serves the whole run. It is hidden before each modal prompt or
            // dialog and shown again afterwards, so the prompts are not covered.
            StateProgressBar dlg = new StateProgressBar( BarState.Validate );
            dlg.Show();
            try
            {
                dlg.ShowProcess( BarState.Validate, 5, "开始验证", null );
                // Integer step for the first 25 percent of the bar. With 3 items, count is 8 and
                // the bar shows 8, 16, 24. With more than 25 items, count is 0. The collection
                // must not be empty: a zero Count makes this division throw, and the catch reports
                // it.
                var count = 25 / checkedLVICollection.Count;
                var curCount = 1;
                foreach ( ListViewItem item in checkedLVICollection )
                {
                    // Each list item's Tag must be a DrawingInfoDTO with a FilePath. Otherwise the
                    // whole submission stops before any file has been copied.
                    var controlInfo = item.Tag as DrawingInfoDTO;
                    if ( controlInfo == null || string.IsNullOrEmpty( controlInfo.FilePath ) )
                        throw new Exception( "获取DTO失败!" );
                    dlg.ShowProcess( BarState.ResultConvert, Convert.ToInt32( count * curCount++ ), controlInfo.Name + ".dwg", null );
                    // Maps the server-side FilePath to the local working copy. Every later step
                    // reads the drawing from this local path.
                    var dwgPath = FunctionTools.GetCoDesginLocalPath( controlInfo.FilePath );

                    if ( !File.Exists( dwgPath ) )
                    {
                        throw new Exception( "图纸" + controlInfo.Name + ".dwg不存在" );
                    }

                    if ( !CheckSubmitDrawing( dwgPath ) )
                    {
                        throw new Exception( "图纸" + controlInfo.Name + ".dwg校验不通过！" );
                    }

                    // Hidden here because ValidateDrawingsForResult and the confirmation boxes
                    // below run while the bar is away; it is shown again at the end of each
                    // iteration.
                    dlg.Hide();

                    Stack<string> tmpArrRes = new Stack<string>();
                    // controlInfo is passed by ref, so the validated DTO may differ from the one
                    // in the Tag. It is written back to item.Tag at the end of the iteration, and
                    // every later loop reads that stored DTO.
                    if ( !ValidateDrawingsForResult( ref controlInfo, ref tmpArrRes ) )
                    {
                        throw new Exception( "ValidateDrawingsForResult 异常" );
                    }

                    // A non-empty result is a layer name, and the prompt names that layer. An
                    // empty result gives a general confirmation instead. Answering No returns at
                    // once without the "已中断" message; nothing has been copied yet and the
                    // dictionary is still empty, so finally closes nothing.
                    string tempLayer = LayerVerification( dwgPath );
                    if ( !string.IsNullOrEmpty( tempLayer ) )
                    {
                        string msg = "图纸\"" + controlInfo.Name + "\"中<" + tempLayer + ">图层包含图元，但处于不可打印状态，确认继续提交吗？";
                        if ( !( DialogResult.Yes == MessageBox.Show( msg, "协同设计", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) ) )
                            return;
                    }
                    else
                    {
                        string msg = "确认图纸\"" + controlInfo.Name + "\"图层相关属性设置无误吗？";
                        if ( !( DialogResult.Yes == MessageBox.Show( msg, "协同设计", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) ) )
                            return;
                    }
                    dlg.Show();
                    item.Tag = controlInfo;
                }

                // Validation ends at 30 percent. The bar is then hidden for the package and
                // monomer dialogs.
                dlg.ShowProcess( BarState.Validate, 30, "验证完毕", null );
                dlg.Hide();
                #region 第二个界面，选择成品区的位置
                // The result packages offered are those GetLimitPackage finds for the current
                // node. If there are none, the run stops before any copy.
                var packageNodes = GetLimitPackage( currentNode );
                if ( packageNodes == null || packageNodes.Count == 0 )
                {
                    throw new Exception( "成品区获取的工作包个数为零！" );
                }
                SelectResultPackage dlgResultPackage = new SelectResultPackage( packageNodes );
                dlgResultPackage.ShowDialog();
                // Cancelling the package dialog shows "已中断" at 100 percent and returns. No file
                // has been touched yet.
                if ( dlgResultPackage.DialogResult != DialogResult.OK )
                {
                    dlg.Show();
                    dlg.ShowProcess( 100, "已中断", null );
                    return;
                }

                // The user's SubmitMode choice. It selects which prepare and upload branches run
                // below: originals only, split drawings only, or originals followed by split
                // drawings.
                var tempResultType = dlgResultPackage.m_UserSel;
                // Read from a static on the dialog class after ShowDialog returns. The node's Tag
                // must be a ProjectFolderDTO, because its StrDirPath and ID are used without a
                // null check.
                var resultPackageInfo = SelectResultPackage.CurrentSelectPackageNode.Tag as ProjectFolderDTO;
                // All result files of this run, including copies, reference folders and zips, are
                // written directly into this folder. It is created if it is missing.
                var localResultPath = FunctionTools.GetResultLocalPath( resultPackageInfo.StrDirPath );
                if ( !Directory.Exists( localResultPath ) )
                    Directory.CreateDirectory( localResultPath );

                
                // Walks up from currentNode to the nearest monomer folder or project node and
                // takes its ID. If the root is passed without a match, monomerID stays empty.
                // Every node on the way must carry a ProjectFolderDTO Tag.
                string monomerID = string.Empty;
                TreeNode node = currentNode;
                while( node!=null )
                {
                    ProjectFolderDTO packageFolderInfo = node.Tag as ProjectFolderDTO;
                    if ( packageFolderInfo.NodeType == NodeTypes.monomerFolder )
                    {
                        monomerID=packageFolderInfo.ID;
                        break;
                    }
                    else if ( packageFolderInfo.NodeType == NodeTypes.project )
                    {
                        monomerID=packageFolderInfo.ID;
                        break;
                    }
                    node = node.Parent;
                }

                #region 单体获取
                var monomerName = string.Empty;
                // A monomer is chosen only when the global OwnMonomer setting is "是". An empty or
                // null name list leaves monomerName empty and the run goes on. Cancelling returns,
                // and an empty choice throws. monomerName is later written into MonomerInfo of
                // every result record.
                if ( GlobalData.OwnMonomer == "是" )
                {
                    List<string> listMonomerInfo = ServerProjectData.GetMonomerNameList( monomerID );
                    if ( listMonomerInfo== null || listMonomerInfo.Count==0 )
                    {
                    }
                    else
                    {
                        dlg_MonomerSel dlgMSel = new dlg_MonomerSel( listMonomerInfo );
                        dlgMSel.ShowDialog();
                        if ( dlgMSel.DialogResult != DialogResult.OK )
                        {
                            return;
                        }
                        monomerName = dlgMSel.GetMonomerName();
                        if ( string.IsNullOrEmpty( monomerName ) )
                        {
                            throw new Exception( "选择的单体名字为空！" );
                        }
                    }
                }
                #endregion
                // Shown again for the copy phase, which covers a further 70 percent of the bar.
                dlg.Show();
                #endregion
                // Holds one GetMainDwgA1 value per drawing ID. It is filled only in the modes that
                // include originals and is read back as _ToA1 when the original entries are built.
                Dictionary<string, decimal> reMainedDrawings = new Dictionary<string, decimal>();
                // Collects the drawings whose reference JSON mentions an image file. Only these
                // have their reference folder zipped and uploaded later.
                List<DrawingInfoDTO> convertDrawings = new List<DrawingInfoDTO>();
                dlg.ShowProcess( BarState.Validate, 20, "开始拆分前处理图纸", null );
                // With 2 items, count is 35 and the bar shows 35 and then 70.
                count = 70 / checkedLVICollection.Count;
                curCount = 1;
                foreach ( ListViewItem item in checkedLVICollection )
                {
                    var controlInfo = item.Tag as DrawingInfoDTO;
                    dlg.ShowProcess( BarState.OpenFile, Convert.ToInt32( count * curCount++ ), controlInfo.Name + ".dwg", null );
                    var tempDWGFilePath = FunctionTools.GetCoDesginLocalPath( controlInfo.FilePath );

                    // The result copy keeps the design drawing's Name, for example "<result
                    // folder>\\A.dwg" for a drawing named A. The original branch later duplicates
                    // it under the Code.
                    var resultDwgPath = localResultPath + "\\" + controlInfo.Name + ".dwg";

                    // Must succeed before the copy. When it returns false, the run stops and
                    // nothing is copied for this drawing.
                    if ( !CheckOrDeleteDestDrawingAndXrefsFolder( resultDwgPath, controlInfo.Name, true ) )
                    {
                        throw new Exception( "删除对应提交位置的引用清单失败！" );
                    }

                    //复制dwg文件到成品本机路径，以进行后续的成品加工
                    try
                    {
                        // The copy overwrites a result file left from an earlier submission at the
                        // same path.
                        File.Copy( tempDWGFilePath, resultDwgPath, true );
                    }
                    catch ( Exception ex )
                    {
                        throw new Exception( "设计原图复制主文件失敗！" + ex.Message );
                    }

                    #region 处理引用关系
                    //获取原图与成品图的对应关系
                    tempGenerateDrawingDictionary.Add( controlInfo.Code, resultDwgPath );
                    // isChanged is set by RebuildXrefForSubmitResult through ref. isValidted marks
                    // that the result file must be saved below. isRxImage marks drawings with
                    // image references.
                    bool isChanged = false;
                    bool isValidted = false;
                    bool isRxImage = false;
                    if ( !string.IsNullOrEmpty( controlInfo.XrefInfoJson ) )
                    {
                        #region 处理引用图片的情况
                        // The test is a plain substring search on the upper-cased JSON. Any
                        // ".png", ".bmp" or ".jpg" anywhere in it, in any case, marks the drawing
                        // as referencing images.
                        var tmpXrefInfoJson = controlInfo.XrefInfoJson.ToUpper();
                        if ( tmpXrefInfoJson.Contains( ".PNG" ) || tmpXrefInfoJson.Contains( ".BMP" ) || tmpXrefInfoJson.Contains( ".JPG" ) )
                        {
                            isRxImage = true;
                        }
                        //生成后的引用在成品文件夹中的唯一路径
                        var localXrefPath = localResultPath + "\\" + controlInfo.Name + "_引用清单";
                        // The relative folder name is passed as the ".\\<Name>_引用清单\\" prefix, so
                        // rebuilt references point into a folder next to the result dwg.
                        var relativeXrefInfoFoldPath = controlInfo.Name + "_引用清单";

                        if ( isRxImage )
                        {
                            // The folder is created and filled from the source only when it does
                            // not exist yet. A folder already present in the result location is
                            // left as it is.
                            if ( !Directory.Exists( localXrefPath ) )
                            {
                                Directory.CreateDirectory( localXrefPath );

                                var originalXrefInfoFoldName = Path.GetFileNameWithoutExtension( tempDWGFilePath ) + "_引用清单";
                                var originalXrefInfoPath = Path.GetDirectoryName( tempDWGFilePath ) + "\\" + originalXrefInfoFoldName;
                                //原图的引用清单中存在引用文件
                                if ( Directory.Exists( originalXrefInfoPath ) )
                                {
                                    //将引用清单下的引用文件复制一份到成品本机位置
                                    FunctionTools.CopyFileDirToDir( originalXrefInfoPath, localXrefPath );
                                }
                            }
                        }
                        #endregion

                        //获取该设计图纸的引用清单
                        var originalXrefInfos = DTOInfoMethod.GetXrefInfoJsonObject( controlInfo.XrefInfoJson );
                        //原图的引用清单中
                        foreach ( var pair in originalXrefInfos )
                        {
                            // Entries whose recorded path is missing are looked up by file name in
                            // the design drawing's own folder. For example, a missing "<old
                            // dir>\\b.dwg" with the design file in "<src dir>" tries "<src
                            // dir>\\b.dwg". If that exists, it is copied to "<result
                            // folder>\\b.dwg", in the result folder root and not in the reference
                            // folder.
                            var originalXrefFilePath = pair.Value;

                            //原图引用清单没有此设计图，但是原图文件夹由此设计图
                            if( !File.Exists( originalXrefFilePath ) )
                            {
                                //获取设计图在原图文件夹下的路径
                                originalXrefFilePath = Path.GetDirectoryName( tempDWGFilePath ) + "\\" + Path.GetFileName( originalXrefFilePath );
                                if ( File.Exists( originalXrefFilePath ) )
                                {
                                    var resultXrefPath = localResultPath + "\\" + Path.GetFileName( originalXrefFilePath );

                                    File.Copy( originalXrefFilePath, resultXrefPath, true );
                                }
                            }
                        }


                        // Any non-empty reference JSON leads to this rebuild and marks the result
                        // file for saving, whether or not references were actually changed.
                        RebuildXrefForSubmitResult( tempDWGFilePath, resultDwgPath, ".\\" + relativeXrefInfoFoldPath + "\\", localXrefPath, ref isChanged );

                        isValidted = true;
                    }
                    // Image-referencing drawings are remembered so their reference folder can be
                    // zipped and uploaded once per design drawing in the upload phase.
                    if ( isRxImage )
                    {
                        convertDrawings.Add( controlInfo );
                    }

                    // The configured layer names are separated by '@'. String.Split returns at
                    // least one element even for an empty string, so this block runs for each
                    // drawing and opens its result copy.
                    string[] spiltLayerList = GlobalData.SpiltHandleLayer.Split( '@' );
                    if ( spiltLayerList.Length != 0 )
                    {
                        // An already open result document is reused and activated. Otherwise it is
                        // opened here, and it stays open until the finally block closes it.
                        Document doc = CADBase.IsDwgOpen( resultDwgPath );
                        //没打开
                        if ( doc == null )
                        {
                            //打开文档
                            doc = CADBase.OpenDwg( resultDwgPath, false );
                        }
                        else
                            CADBase.ActiveDocment( doc );
                        // The layer table is read inside a document lock and a transaction. Layers
                        // are opened for write only when they match.
                        using ( doc.LockDocument() )
                        {
                            using ( doc.LockDocument() )
                            using ( Transaction tr = doc.Database.TransactionManager.StartTransaction() )
                            {
                                LayerTable lt = tr.GetObject(
                                            doc.Database.LayerTableId,
                                            OpenMode.ForRead
                                                ) as LayerTable;
                                //把验证不过的层全部打开
                                foreach ( ObjectId layerId in lt )
                                {
                                    // Layer names are compared exactly and case-sensitively. Each
                                    // matching layer is upgraded to write, turned on and marks the
                                    // file for saving.
                                    LayerTableRecord layer = tr.GetObject( layerId, OpenMode.ForRead ) as LayerTableRecord;

                                    foreach ( string str in spiltLayerList )
                                    {
                                        if ( layer.Name == str )
                                        {
                                            layer.UpgradeOpen();
                                            layer.IsOff = false;
                                            isValidted = true;
                                        }
                                    }
                                }
                                // The commit makes the layer changes part of the database that is
                                // saved below.
                                tr.Commit();
                            }
                        }
                    }
                    // The A1 value is measured after the references are rebuilt and the layers
                    // turned on, and before the save. Add throws if two checked items share an ID.
                    if ( tempResultType == SubmitMode.OriginalDrawingCommit
                        || tempResultType == SubmitMode.OriginalDrawingSplitDrawingCommit )
                    {
                        reMainedDrawings.Add( controlInfo.ID, GetMainDwgA1( resultDwgPath ) );
                    }
                    // The file is saved only when references were rebuilt or a layer was turned
                    // on. In that case the database is written back over the same result path in
                    // the AC1021 format.
                    if ( isValidted )
                    {
                        Document doc = CADBase.IsDwgOpen( resultDwgPath );

                        if ( doc == null )
                        {
                            //没有打开文件
                            doc = CADBase.OpenDwg( resultDwgPath, false );
                        }
                        //激活文档
                        CADBase.ActiveDocment( doc );
                        // The document stays open after saving. Unsaved changes left at the end
                        // are dropped when finally closes it.
                        doc.Database.SaveAs( resultDwgPath, true, DwgVersion.AC1021, doc.Database.SecurityParameters );
                    }
                    #endregion
                }
                // Copy and reference preparation ends at 40 percent.
                dlg.ShowProcess( BarState.Validate, 40, "拆分前处理完毕", null );


                // Gets one entry per checked item, and only in the modes that include originals.
                // Both the original-only and the combined upload branches iterate it.
                List<SplitDrawingInfo> lisNFMInfoA = new List<SplitDrawingInfo>();
                if ( tempResultType == SubmitMode.OriginalDrawingCommit
                    || tempResultType == SubmitMode.OriginalDrawingSplitDrawingCommit )
                {
                    dlg.ShowProcess( BarState.ResultSpiltProcess, 20, "开始拆分原图", null );
                    count = 70 / checkedLVICollection.Count;
                    curCount = 1;
                    #region 原图处理
                    foreach ( ListViewItem item in checkedLVICollection )
                    {
                        var controlInfo = item.Tag as DrawingInfoDTO;
                        dlg.ShowProcess( BarState.ResultSpiltProcess, Convert.ToInt32( count * curCount++ ), controlInfo.Name + ".dwg", null );


                        // This is the same result path that the copy loop wrote and saved.
                        var resultDwgPath = localResultPath + "\\" + controlInfo.Name + ".dwg";
                        SplitDrawingInfo tmpSDi = new SplitDrawingInfo();
                        tmpSDi._MainDrawingName = controlInfo.Name;
                        tmpSDi._MainDrawingCode = controlInfo.Code;
                        tmpSDi._DrawingName = controlInfo.Name;
                        tmpSDi._DrawingCode = controlInfo.Code;
                        tmpSDi._MainDrawingPath = resultDwgPath;
                        // The original is submitted under its Code as the file name. The copy
                        // below duplicates "<Name>.dwg" to "<Code>.dwg", and that copy is the file
                        // uploaded. If Name equals Code, the file is already in place and is not copied.
                        tmpSDi._SplitDrawingFileName = controlInfo.Code;
                        // The key is always present here, because reMainedDrawings is filled in
                        // exactly the same two modes.
                        tmpSDi._ToA1 = reMainedDrawings[controlInfo.ID];
                        lisNFMInfoA.Add( tmpSDi );
                        try
                        {
                            // The comparison ignores case, so a Name "a1" and Code "A1" skip the
                            // copy. On a case-insensitive file system the upload of "A1.dwg" then
                            // finds the existing "a1.dwg".
                            if ( !string.Equals( tmpSDi._MainDrawingName, tmpSDi._SplitDrawingFileName, StringComparison.OrdinalIgnoreCase ) )
                            File.Copy( localResultPath + "\\" +
                                       tmpSDi._MainDrawingName + ".dwg",
                                       localResultPath + "\\" +
                                       tmpSDi._SplitDrawingFileName + ".dwg", true );
                        }
                        catch ( Exception ex )
                        {
                            throw new Exception( "拆分原图失败！原因：" + ex.Message );
                        }
                    }
                    #endregion
                }

                // The bar stays hidden while the drawings are split and reappears before the
                // upload.
                dlg.Hide();
                // Filled through ref by the split entry point, with one entry per split-off
                // drawing. Its entries carry the main drawing name, code, version, frame size and
                // attributes used in the upload.
                List<SplitDrawingInfo> lisNFMInfoB = new List<SplitDrawingInfo>();
                //拆分图必须做的操作
                if ( tempResultType == SubmitMode.SplitDrawingCommit
                    || tempResultType == SubmitMode.OriginalDrawingSplitDrawingCommit )
                {
                    //拆图
                    bool isSpiltOK = false;
                    // isAllResult selects SplitAllDrawingsEntryPoint, the whole-split variant
                    // described in the method's doc comment; otherwise SplitDrawingsEntryPoint
                    // runs. Both get the Code-to-path map and the result folder, and a false
                    // result aborts the run.
                    if( isAllResult )
                    {
                        isSpiltOK=Command.SplitAllDrawingsEntryPoint( tempGenerateDrawingDictionary, localResultPath, string.Empty, ref lisNFMInfoB );
                    }
                    else
                    {
                        isSpiltOK = Command.SplitDrawingsEntryPoint( tempGenerateDrawingDictionary, localResultPath, string.Empty, ref lisNFMInfoB );
                    }

                    if ( !isSpiltOK )
                    {
                        throw new Exception( "图纸拆分失败！" );
                    }
                }

                dlg.Show();

                // The ID of the current node is the cache scope in which each design drawing is
                // looked up again by name during the upload.
                var curDrawingInfo = currentNode.Tag as ProjectFolderDTO;

                //开始上传

                dlg.ShowProcess( BarState.Validate, 50, "开始上传图纸", null );
                //生成成品原图及拆分图
                if ( tempResultType == SubmitMode.OriginalDrawingSplitDrawingCommit )
                {
                    // In the combined mode the originals are uploaded first. Each split drawing
                    // then takes the server ID of its original as ParentID through IDMapping.
                    count = 20 / lisNFMInfoA.Count;
                    curCount = 1;
                    // IDMapping maps a main drawing Name to the ID of its created result record.
                    // designedDrawingID maps a design drawing ID to {XrefsFileID, FontFileID}, so
                    // resources are uploaded once and later records reuse the IDs.
                    Hashtable IDMapping = new Hashtable();
                    Hashtable designedDrawingID = new Hashtable();
                    #region 为拆分图上传做准备

                    foreach ( var item in lisNFMInfoA )
                    {
                        dlg.ShowProcess( BarState.ResultUploadProcess, ( Convert.ToInt32( 50 + ( count * curCount++ ) ) ), item._SplitDrawingFileName, null );
                        // The design drawing is found by Name in the cache for the current node. A
                        // miss aborts the run, and records already created stay on the server.
                        DrawingInfoDTO designDrawing = CacheTool.DrawingGetByDrawingName( curDrawingInfo.ID, item._MainDrawingName );
                        if ( null == designDrawing )
                        {
                            throw new Exception( "提交服务器时，获取主图DTO失败！" );
                        }
                        // Original records take the trimmed name and code from the split info,
                        // which are the design drawing's own. An empty ParentID marks them as
                        // top-level records.
                        ResultDrawingDTO NFMDrawingInfoAA = new ResultDrawingDTO();
                        NFMDrawingInfoAA.MonomerInfo = monomerName;
                        NFMDrawingInfoAA.Name = item._DrawingName.Trim();
                        NFMDrawingInfoAA.Code = item._DrawingCode.Trim();
                        NFMDrawingInfoAA.DrawingCode = item._DrawingCode.Trim();
                        NFMDrawingInfoAA.MajorCode = designDrawing.MajorCode;
                        NFMDrawingInfoAA.PrjID = designDrawing.PrjID;
                        NFMDrawingInfoAA.PrjNodeID = designDrawing.PrjNodeID;
                        NFMDrawingInfoAA.Designer = designDrawing.Designer;
                        NFMDrawingInfoAA.DesignerID = designDrawing.DesignerID;
                        NFMDrawingInfoAA.Remark = designDrawing.Remark;
                        NFMDrawingInfoAA.ToA1 = item._ToA1;
                        NFMDrawingInfoAA.ParentID = string.Empty;
                        NFMDrawingInfoAA.DesignDrawingId = designDrawing.ID;
                        // A design drawing whose resources were already uploaded passes its stored
                        // file IDs into the new record instead of uploading them again.
                        if( designedDrawingID.ContainsKey( designDrawing.ID ) )
                        {
                            String[] parameter = designedDrawingID[ designDrawing.ID ] as string[];
                            NFMDrawingInfoAA.XrefsFileID = parameter[ 0 ];
                            NFMDrawingInfoAA.FontFileID = parameter[ 1 ];

                        }    

                        // Submission takes two server calls. The first creates the record in the
                        // chosen package; the second uploads the dwg against the ID it returns. A
                        // null from either call aborts the run.
                        ResultDrawingDTO cpDrawingInfo = ServerProjectData.NewResultDrawingInfo( resultPackageInfo.ID, NFMDrawingInfoAA );

                        if ( null == cpDrawingInfo )
                        {
                            throw new Exception( "NewResultDrawingInfo 调用失败！" );
                        }

                        // The file uploaded is "<Code>.dwg", the copy made in the original loop,
                        // or the Name file itself when Name and Code match.
                        var curFilePath = localResultPath + "\\" + item._SplitDrawingFileName + ".dwg";

                        cpDrawingInfo = ServerProjectData.UploadResultMainDrawingInfo( cpDrawingInfo.ID, curFilePath );
                        if ( null == cpDrawingInfo )
                        {
                            throw new Exception( "UploadResultMainDrawingInfo 调用失败！" );
                        }

                        // IDMapping.Add throws if two originals share a Name.
                        IDMapping.Add(item._MainDrawingName,cpDrawingInfo.ID);

                        #region 处理资源文件上传
                        // Runs only on the first record of each design drawing. Slots in parameter
                        // stay "" for resources that are not uploaded.
                        if ( !designedDrawingID.ContainsKey( designDrawing.ID ) )
                        {
                            String[] parameter = new String[] { "", "" };
                            bool isDesigned = false;
                            // Decides whether this design drawing had image references, by
                            // matching its ID against the drawings collected in the copy loop.
                            foreach ( var drawing in convertDrawings )
                            {
                                if ( drawing.ID.CompareTo( designDrawing.ID ) == 0 )
                                    isDesigned = true;
                            }
                            if ( isDesigned )
                            {
                                // Zips the "<Name>_引用清单" folder built in the copy loop. A zip left
                                // from before is deleted first, and the new zip is deleted again
                                // after a successful upload.
                                var curRefFolder = localResultPath + "\\" + designDrawing.Name + "_引用清单";
                                var curRefFile = curRefFolder + ".zip";
                                if ( File.Exists( curRefFile ) )
                                    File.Delete( curRefFile );
                                ZipFile.FolderToZip( curRefFolder, curRefFile, 9, 4096 );
                                dlg.ShowProcess( BarState.ResultUploadProcess, 55, item._SplitDrawingFileName + "的引用图纸", null );
                                // The reference zip is attached to the record just created. Its
                                // returned XrefsFileID is kept for later records of the same
                                // design drawing.
                                ResultDrawingDTO cpDrawingInfoII = ServerProjectData.UploadResultXrefsDrawingInfo( cpDrawingInfo.ID, curRefFile );
                                if ( null == cpDrawingInfoII )
                                {
                                    throw new Exception( "引用清单上传错误，提交失败！" );
                                }
                                parameter[ 0 ] = cpDrawingInfoII.XrefsFileID;
                                dlg.ShowProcess( BarState.ResultUploadProcess, 75, item._SplitDrawingFileName + "的引用图纸", null );
                                if ( File.Exists( curRefFile ) )
                                    File.Delete( curRefFile );
                            }
                            //线型字体文件
                        
                            var curFontFileName = localResultPath + "\\" + designDrawing.Name + "_线型字体.zip";
                            // A font zip is uploaded only if "<Name>_线型字体.zip" already exists in
                            // the result folder. This method never creates that file.
                            if ( File.Exists( curFontFileName ) )
                            {
                                dlg.ShowProcess( BarState.ResultUploadProcess, 85, item._SplitDrawingFileName + "的线型字体", null );
                                ResultDrawingDTO cpDrawingInfoIII = ServerProjectData.UploadResultFontFilesInfo( cpDrawingInfo.ID, curFontFileName );
                                if( null == cpDrawingInfoIII )
                                {
                                    throw new Exception( "线型字体上传错误，提交失败！" );
                                }
                                parameter[ 1 ] = cpDrawingInfoIII.FontFileID;
                                dlg.ShowProcess( BarState.ResultUploadProcess, 95, item._SplitDrawingFileName + "的线型字体", null );

                            }
                            // The entry is stored only after every upload for this design drawing
                            // has succeeded. A failure throws before this point.
                            designedDrawingID.Add( designDrawing.ID, parameter );
                        }

                        #endregion
                        
                    }
                    #endregion

                    //提交成品拆分图
                    count = 20 / lisNFMInfoB.Count;
                    // curCount restarts for the split-drawing uploads, which share the 50 to 70
                    // percent range.
                    curCount = 1;

                    foreach ( var item in lisNFMInfoB )
                    {
                        dlg.ShowProcess( BarState.ResultUploadProcess, 50 + Convert.ToInt32( count + curCount++ ), item._SplitDrawingFileName, null );
                        DrawingInfoDTO designDrawing = CacheTool.DrawingGetByDrawingName( curDrawingInfo.ID, item._MainDrawingName );
                        if ( null == designDrawing )
                        {
                            throw new Exception( "提交服务器时，获取主图DTO失败！" );
                        }
                        ResultDrawingDTO NFMDrawingInfoAA = new ResultDrawingDTO();
                        NFMDrawingInfoAA.MonomerInfo = monomerName;
                        NFMDrawingInfoAA.Name = item._DrawingName;
                        // The split record's Code joins the split code with the design code in
                        // parentheses. For example, "S-01" and "A-100" give "S-01(A-100)", while
                        // DrawingCode keeps "S-01".
                        NFMDrawingInfoAA.Code = item._DrawingCode.Trim() + "(" + designDrawing.Code + ")";
                        NFMDrawingInfoAA.MajorCode = designDrawing.MajorCode;
                        NFMDrawingInfoAA.PrjID = designDrawing.PrjID;
                        NFMDrawingInfoAA.PrjNodeID = designDrawing.PrjNodeID;
                        NFMDrawingInfoAA.Designer = designDrawing.Designer;
                        NFMDrawingInfoAA.DesignerID = designDrawing.DesignerID;
                        NFMDrawingInfoAA.Remark = designDrawing.Remark;
                        NFMDrawingInfoAA.ToA1 = item._ToA1;
                        NFMDrawingInfoAA.DrawingVersion = item._DrawingVersion;
                        NFMDrawingInfoAA.DrawingCode = item._DrawingCode.Trim();
                        NFMDrawingInfoAA.FrameSize = item._DrawingUnit;
                        // ParentID is looked up in IDMapping by main drawing name. The Hashtable
                        // indexer returns null for a name that was not uploaded as an original,
                        // giving a null ParentID.
                        NFMDrawingInfoAA.DesignDrawingId = designDrawing.ID;
                        //分割原图和拆分图时，将分割出来的原图当作拆分图的父节点
                        NFMDrawingInfoAA.ParentID = IDMapping[ item._MainDrawingName ] as string;
                        NFMDrawingInfoAA.FrameAllAttInfo = item._AllAttInfo;

                        ResultDrawingDTO cpDrawingInfo = ServerProjectData.NewResultDrawingInfo( resultPackageInfo.ID, NFMDrawingInfoAA );


                        if ( null == cpDrawingInfo )
                            throw new Exception( "NewResultDrawingInfo 调用失败！" );
                        // The split dwg itself is uploaded only when the global IsSpiltDWG flag is
                        // set; otherwise only the record is created. In this branch no reference
                        // or font resources are uploaded for split drawings.
                        if ( GlobalData.IsSpiltDWG )
                        {
                            var curFilePath = localResultPath + "\\" + item._SplitDrawingFileName + ".dwg";
                            cpDrawingInfo = ServerProjectData.UploadResultMainDrawingInfo( cpDrawingInfo.ID, curFilePath );
                            if ( null == cpDrawingInfo )
                                throw new Exception( "UploadResultMainDrawingInfo 调用失败！" );
                        }
                    }
                }

                //生成成品原图
                if ( tempResultType == SubmitMode.OriginalDrawingCommit )
                {
                    // The originals-only branch follows the combined branch's first half, without
                    // IDMapping, since no split records follow.
                    count = 20 / lisNFMInfoA.Count;
                    curCount = 1;
                    Hashtable designedDrawingID = new Hashtable();

                    foreach ( var item in lisNFMInfoA )
                    {
                        dlg.ShowProcess( BarState.ResultUploadProcess, ( Convert.ToInt32( 50 + ( count * curCount++ ) ) ), item._SplitDrawingFileName, null );
                        // Replace strips every ".dwg" in the name, case-sensitively, before the
                        // cache lookup. A name without it is used unchanged.
                        DrawingInfoDTO designDrawing = CacheTool.DrawingGetByDrawingName( curDrawingInfo.ID, item._MainDrawingName.Replace(".dwg","") );
                        if ( null == designDrawing )
                        {
                            throw new Exception( "提交服务器时，获取主图DTO失败！" );
                        }
                        ResultDrawingDTO NFMDrawingInfoAA = new ResultDrawingDTO();
                        NFMDrawingInfoAA.MonomerInfo = monomerName;
                        NFMDrawingInfoAA.Name = item._DrawingName.Trim();
                        NFMDrawingInfoAA.Code = item._DrawingCode.Trim();
                        NFMDrawingInfoAA.DrawingCode = item._DrawingCode.Trim();
                        NFMDrawingInfoAA.MajorCode = designDrawing.MajorCode;
                        NFMDrawingInfoAA.PrjID = designDrawing.PrjID;
                        NFMDrawingInfoAA.PrjNodeID = designDrawing.PrjNodeID;
                        NFMDrawingInfoAA.Designer = designDrawing.Designer;
                        NFMDrawingInfoAA.DesignerID = designDrawing.DesignerID;
                        NFMDrawingInfoAA.Remark = designDrawing.Remark;
                        NFMDrawingInfoAA.ToA1 = item._ToA1;
                        NFMDrawingInfoAA.ParentID = string.Empty;
                        NFMDrawingInfoAA.DesignDrawingId = designDrawing.ID;
                        if( designedDrawingID.ContainsKey( designDrawing.ID ) )
                        {
                            String[] parameter = designedDrawingID[ designDrawing.ID ] as string[];
                            NFMDrawingInfoAA.XrefsFileID = parameter[ 0 ];
                            NFMDrawingInfoAA.FontFileID = parameter[ 1 ];
                        }

                        // As above, creating the record and uploading the file form one unit. A
                        // null from either call aborts the run.
                        ResultDrawingDTO cpDrawingInfo = ServerProjectData.NewResultDrawingInfo( resultPackageInfo.ID, NFMDrawingInfoAA );

                        if ( null == cpDrawingInfo )
                        {
                            throw new Exception( "NewResultDrawingInfo 调用失败！" );
                        }

                        var curFilePath = localResultPath + "\\" + item._SplitDrawingFileName + ".dwg";

                        cpDrawingInfo = ServerProjectData.UploadResultMainDrawingInfo( cpDrawingInfo.ID, curFilePath );
                        if ( null == cpDrawingInfo )
                        {
                            throw new Exception( "UploadResultMainDrawingInfo 调用失败！" );
                        }

                        #region 处理资源文件上传
                        // Resources are uploaded once per design drawing, just as in the combined
                        // branch.
                        if ( !designedDrawingID.ContainsKey( designDrawing.ID ) )
                        {
                            String[] parameter = new String[] { "", "" };
                            bool isDesigned = false;
                            foreach ( var drawing in convertDrawings )
                            {
                                if ( drawing.ID.CompareTo( designDrawing.ID ) == 0 )
                                    isDesigned = true;
                            }
                            if ( isDesigned )
                            {
                                var curRefFolder = localResultPath + "\\" + designDrawing.Name + "_引用清单";
                                var curRefFile = curRefFolder + ".zip";
                                if ( File.Exists( curRefFile ) )
                                    File.Delete( curRefFile );
                                ZipFile.FolderToZip( curRefFolder, curRefFile, 9, 4096 );
                                dlg.ShowProcess( BarState.ResultUploadProcess, 55, item._SplitDrawingFileName + "的引用图纸", null );
                                ResultDrawingDTO cpDrawingInfoII = ServerProjectData.UploadResultXrefsDrawingInfo( cpDrawingInfo.ID, curRefFile );
                                if ( null == cpDrawingInfoII )
                                {
                                    throw new Exception( "引用清单上传错误，提交失败！" );
                                }
                                parameter[ 0 ] = cpDrawingInfoII.XrefsFileID;
                                dlg.ShowProcess( BarState.ResultUploadProcess, 75, item._SplitDrawingFileName + "的引用图纸", null );
                                if ( File.Exists( curRefFile ) )
                                    File.Delete( curRefFile );
                            }
                            //线型字体文件

                            var curFontFileName = localResultPath + "\\" + designDrawing.Name + "_线型字体.zip";
                            if ( File.Exists( curFontFileName ) )
                            {
                                dlg.ShowProcess( BarState.ResultUploadProcess, 85, item._SplitDrawingFileName + "的线型字体", null );
                                ResultDrawingDTO cpDrawingInfoIII = ServerProjectData.UploadResultFontFilesInfo( cpDrawingInfo.ID, curFontFileName );
                                if( null == cpDrawingInfoIII )
                                {
                                    throw new Exception( "线型字体上传错误，提交失败！" );
                                }
                                parameter[ 1 ] = cpDrawingInfoIII.FontFileID;
                                dlg.ShowProcess( BarState.ResultUploadProcess, 95, item._SplitDrawingFileName + "的线型字体", null );

                            }
                            designedDrawingID.Add( designDrawing.ID, parameter );
                        }

                        #endregion
                    }
                }

                if ( tempResultType == SubmitMode.SplitDrawingCommit )
                {
                    // The split-only branch: every record gets ParentID "SPILT" and the combined
                    // Code format used above.
                    count = 20 / lisNFMInfoB.Count;
                    curCount = 1;
                    Hashtable designedDrawingID = new Hashtable();

                    //上传成品
                    foreach ( var item in lisNFMInfoB )
                    {
                        dlg.ShowProcess( BarState.ResultUploadProcess, 50 + Convert.ToInt32( count + curCount++ ), item._SplitDrawingFileName, null );
                        // The cache lookup uses the main drawing name reported by the split, with
                        // any ".dwg" removed.
                        DrawingInfoDTO designDrawing = CacheTool.DrawingGetByDrawingName( curDrawingInfo.ID, item._MainDrawingName.Replace(".dwg","") );
                        if ( null == designDrawing )
                        {
                            throw new Exception( "提交服务器时，获取主图DTO失败！" );
                        }
                        ResultDrawingDTO NFMDrawingInfoAA = new ResultDrawingDTO();
                        NFMDrawingInfoAA.MonomerInfo = monomerName;
                        NFMDrawingInfoAA.Name = item._DrawingName.Trim();
                        NFMDrawingInfoAA.Code = item._DrawingCode.Trim() + "(" + designDrawing.Code + ")";
                        NFMDrawingInfoAA.MajorCode = designDrawing.MajorCode;
                        NFMDrawingInfoAA.PrjID = designDrawing.PrjID;
                        NFMDrawingInfoAA.PrjNodeID = designDrawing.PrjNodeID;
                        NFMDrawingInfoAA.Designer = designDrawing.Designer;
                        NFMDrawingInfoAA.DesignerID = designDrawing.DesignerID;
                        NFMDrawingInfoAA.Remark = designDrawing.Remark;
                        NFMDrawingInfoAA.ToA1 = item._ToA1;
                        NFMDrawingInfoAA.DrawingVersion = item._DrawingVersion;
                        NFMDrawingInfoAA.FrameSize = item._DrawingUnit;
                        NFMDrawingInfoAA.DrawingCode = item._DrawingCode.Trim();
                        //如果只拆分图的情况，此时选择的是子工作包
                        NFMDrawingInfoAA.ParentID = "SPILT";
                        NFMDrawingInfoAA.DesignDrawingId = designDrawing.ID;
                        if( designedDrawingID.ContainsKey( designDrawing.ID ) )
                        {
                            String[] parameter = designedDrawingID[ designDrawing.ID ] as string[];
                            NFMDrawingInfoAA.XrefsFileID = parameter[ 0 ];
                            NFMDrawingInfoAA.FontFileID = parameter[ 1 ];
                        }

                        NFMDrawingInfoAA.FrameAllAttInfo = item._AllAttInfo;


                        ResultDrawingDTO cpDrawingInfo = ServerProjectData.NewResultDrawingInfo( resultPackageInfo.ID, NFMDrawingInfoAA );


                        if ( null == cpDrawingInfo )
                            throw new Exception( "NewResultDrawingInfo 调用失败！" );
                        // In this mode the split dwg, and the reference and font resources of its
                        // design drawing, are uploaded only when IsSpiltDWG is set. Without it,
                        // only bare records are created.
                        if ( GlobalData.IsSpiltDWG )
                        {
                            var curFilePath = localResultPath + "\\" + item._SplitDrawingFileName + ".dwg";
                            cpDrawingInfo = ServerProjectData.UploadResultMainDrawingInfo( cpDrawingInfo.ID, curFilePath );
                            if ( null == cpDrawingInfo )
                                throw new Exception( "UploadResultMainDrawingInfo 调用失败！" );

                            #region 引用文件上传
                            // The first split drawing of each design drawing uploads the
                            // resources. Later ones get the stored IDs before their record is
                            // created.
                            if( !designedDrawingID.ContainsKey( designDrawing.ID ) )
                            {
                                String[] parameter = new String[] { "", "" };
                                bool isDesigned = false;
                                foreach( var drawing in convertDrawings )
                                {
                                    if( drawing.ID.CompareTo( designDrawing.ID ) == 0 )
                                    isDesigned = true;
                                }
                                if( isDesigned )
                                {
                                    var curRefFolder = localResultPath + "\\" + designDrawing.Name + "_引用清单";
                                    var curRefFile = curRefFolder + ".zip";
                                    if( File.Exists( curRefFile ) )
                                        File.Delete( curRefFile );
                                    ZipFile.FolderToZip( curRefFolder, curRefFile, 9, 4096 );
                                    dlg.ShowProcess( BarState.ResultUploadProcess, 55, item._SplitDrawingFileName + "的引用图纸", null );
                                    ResultDrawingDTO cpDrawingInfoII = ServerProjectData.UploadResultXrefsDrawingInfo( cpDrawingInfo.ID, curRefFile );
                                    if ( null == cpDrawingInfoII )
                                    {
                                        throw new Exception( "引用清单上传错误，提交失败！" );
                                    }
                                    parameter[ 0 ] = cpDrawingInfoII.XrefsFileID;
                                    dlg.ShowProcess( BarState.ResultUploadProcess, 75, item._SplitDrawingFileName + "的引用图纸", null );
                                    if ( File.Exists( curRefFile ) )
                                        File.Delete( curRefFile );
                                }
                                //线型字体文件

                                var curFontFileName = localResultPath + "\\" + designDrawing.Name + "_线型字体.zip";
                                if ( File.Exists( curFontFileName ) )
                                {
                                    dlg.ShowProcess( BarState.ResultUploadProcess, 85, item._SplitDrawingFileName + "的线型字体", null );
                                    ResultDrawingDTO cpDrawingInfoIII = ServerProjectData.UploadResultFontFilesInfo( cpDrawingInfo.ID, curFontFileName );
                                    if ( null == cpDrawingInfoIII )
                                    {
                                        throw new Exception( "线型字体上传错误，提交失败！" );
                                    }
                                    parameter[ 1 ] = cpDrawingInfoIII.FontFileID;
                                    dlg.ShowProcess( BarState.ResultUploadProcess, 95, item._SplitDrawingFileName + "的线型字体", null );

                                }
                                designedDrawingID.Add( designDrawing.ID, parameter );
                            }
                            #endregion
                        }
                    }
                }

                // The upload phase ends at 90 percent.
                dlg.ShowProcess( BarState.Validate, 90, "上传拆分图完毕", null );

                foreach( ListViewItem item in checkedLVICollection )
                {
                    var controlInfo = item.Tag as DrawingInfoDTO;
                    // Each checked source drawing is given a new version on the server. A false
                    // result aborts the run, and items earlier in this loop are already marked.
                    if( !ServerProjectData.NewVersionOriginalDrawing( controlInfo.ID ) )
                    {
                        throw new Exception( "设置提交状态失败！" );
                    }
                    // UseItemStyleForSubItems must be false, or WinForms ignores the sub-item's
                    // own color and font set below.
                    item.UseItemStyleForSubItems = false;
                    item.SubItems[ 1 ].Text = "✔";
                    item.SubItems[ 1 ].ForeColor = Color.Green;
                    item.SubItems[ 1 ].Font = new Font( "黑体", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 134 ) ) );
                    // The DTO is marked as a submitted version and written back to the cache, so
                    // later lookups see the new state.
                    controlInfo.IsSubmitVersion = "是";
                    CacheTool.DrawingAdd( controlInfo );
                }
                dlg.ShowProcess( 100, "已完成", null );
                // The success message appears only after every branch and every version update has
                // finished.
                MessageBox.Show( "提交成品完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
            catch ( Exception ex )
            {
                // Any exception from any phase ends here. Files already written and server records
                // already created stay as they are; the catch only reports.
                dlg.ShowProcess( 100, "已中断", null );
                MessageBox.Show( "提交成品失败！原因：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
            finally
            {
                //关闭相关的文件
                foreach (KeyValuePair<string, string> pair in tempGenerateDrawingDictionary)
                {
                    try
                    {
                        // Only result drawings still open in the editor are closed. Each one is
                        // activated first, and unsaved changes are discarded.
                        Document doc = CADBase.IsDwgOpen( pair.Value );

                        if ( doc != null)
                        {
                            CADBase.ActiveDocment( doc );
                            // This CADReactor flag is set just before each close. What it causes
                            // is handled inside CADReactor.
                            CADReactor.m_UserDel = true;
                            // Changes that were needed were saved in the copy loop, so discarding
                            // here drops nothing that the upload relied on.
                            doc.CloseAndDiscard();
                        }
                    }
                    catch ( Exception eximp )
                    {
                        // A failure to close one drawing is reported, and the loop goes on closing
                        // the rest; the delete mark is taken back, so no other drawing's file is
                        // deleted when it closes.
                        CADReactor.m_UserDel = false;
                        MessageBox.Show("文件关闭异常：" + pair.Value + eximp.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    }

                }
            }
        }
    }
}
