/*
 * Finds linetypes in a drawing whose dashes use an unnamed text style with a shape file that is
 * empty or not found under the acadPrefix folders, and lets the user choose replacement .shx files
 * in a modeless dialog. CheckAndReplace scans the drawing into lineTypeStyleInfs, the list the
 * dialog handlers share and edit in place, and opens the dialog only when that list has entries.
 * Choices can be stored in LineStyleSet.xml, keyed by linetype name. Replace rewrites the text
 * styles, copies each chosen shape file into the DGNMAPPINGPATH folder and saves the drawing back
 * to its own path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
namespace MelleRia.PlugIn.DrawingCollection
{
    
    /// <summary>
    /// 线型：检查并替换
    /// 保存文件为LineStyleSet.xml
    /// </summary>
    public class CheckReplaceLineTypes
    {
         
        /// <summary>
        /// 显示文字替换的界面窗体
        /// </summary>
        public ReplaceLineType m_ReplaceLineType = null;

        /// <summary>
        /// Path of the drawing that is both scanned and later overwritten by the replace step.
        /// </summary>
        private string dwgFileName = "";
        /// <summary>
        /// One entry per problem linetype, filled by GetLineTypeInfs; the entries are reference
        /// objects, so edits made through GetLineTypeStyleInf change the list itself.
        /// </summary>
        private List<LineTypeStyleInf> lineTypeStyleInfs = new List<LineTypeStyleInf>();
        /// <summary>
        /// Element name for each saved linetype entry under the root of LineStyleSet.xml; save and
        /// XML lookup both use it.
        /// </summary>
        private string nodeName = "LineStyle";
        private string rootName = "Root";

        /// <summary>
        /// Fixed when the object is built, so a later change of the process working directory does
        /// not move the XML file.
        /// </summary>
        private string saveXmlPath = "";

        /// <summary>
        /// 初始化文字检查执行器
        /// </summary>
        /// <param name="dwgFileName"></param>
        public CheckReplaceLineTypes(string dwgFileName)
        {
            this.dwgFileName = dwgFileName;
            // Uses the process current directory at construction time, not the drawing's folder.
            saveXmlPath = System.Environment.CurrentDirectory + "\\LineStyleSet.xml";
        }


        /// <summary>
        /// 检查线型字体
        /// </summary>
        public void CheckAndReplace()
        {
            // Must run first: ShowDialog and the Load handler both rely on the filled list.
            GetLineTypeInfs();

            // The Load handler selects index 0, which needs at least one item, so the dialog is
            // shown only when something was found.
            if (lineTypeStyleInfs.Count > 0)
            {
                ShowDialog();
            }
        }

        /// <summary>
        /// 获取线型记录
        /// </summary>
        private void GetLineTypeInfs()
        {
            // Returns with the list still empty, so CheckAndReplace shows nothing for a missing or
            // blank path.
            if (string.IsNullOrEmpty(dwgFileName) || !System.IO.File.Exists(dwgFileName))
            {
                return;
            }

            // A side database with no default objects and no document, so the drawing is read
            // without opening it in the editor.
            using (Database database = new Database(false, true))
            {
                database.ReadDwgFile(dwgFileName, FileOpenMode.OpenForReadAndAllShare, true, "");
                // Loads every object into memory and releases the file; the replace step repeats
                // this so it can later save over the same path.
                database.CloseInput(true);

                using (Transaction transact = database.TransactionManager.StartTransaction())
                {
                    LinetypeTable ltt = transact.GetObject(database.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;

                    foreach (ObjectId item in ltt)
                    {
                        LinetypeTableRecord ltr = transact.GetObject(item, OpenMode.ForRead) as LinetypeTableRecord;

                        // Number of dashes; each dash may point to a text style whose shape file
                        // draws the dash.
                        int lineCount = ltr.NumDashes;

                        LineTypeStyleInf lsInf = new LineTypeStyleInf();

                        lsInf.LineTypeName = ltr.Name;

                        for (int i = 0; i < lineCount; i++)
                        {
                            // Dashes without an embedded shape or text give ObjectId.Null and are
                            // skipped.
                            ObjectId tstyleId = ltr.ShapeStyleAt(i);

                            if (tstyleId != ObjectId.Null)
                            {
                                DBObject tstyleObj = transact.GetObject(tstyleId, OpenMode.ForRead);

                                if (tstyleObj is TextStyleTableRecord)
                                {
                                    TextStyleTableRecord tstr = tstyleObj as TextStyleTableRecord;

                                    // Only unnamed text styles are checked; these carry a shape
                                    // file for the dash rather than a named font style.
                                    if (string.IsNullOrEmpty(tstr.Name))
                                    {

                                        // An empty shape file name counts as a problem, so the
                                        // linetype is listed with an empty old name.
                                        if (string.IsNullOrEmpty(tstr.FileName))
                                        {
                                            lsInf.OldShxName = tstr.FileName;
                                            lineTypeStyleInfs.Add(lsInf);
                                            // Leaving the dash loop after adding keeps each
                                            // linetype in the list at most once, even when several
                                            // dashes share the missing file.
                                            break;
                                        }

                                        //内置字形文件是否存在
                                        if (!CheckLineTypeShapeFileIsExisted(tstr.FileName))
                                        {
                                            lsInf.OldShxName = tstr.FileName;
                                            lineTypeStyleInfs.Add(lsInf);
                                            break;
                                        }
                                    }

                                }

                            }

                        }

                    }

                    // Nothing was changed; committing just ends the read-only transaction.
                    transact.Commit();
                }
            }

        }


        /// <summary>
        /// 线型字形文件是否存在
        /// </summary>
        /// <param name="shapeFileName"></param>
        /// <returns></returns>
        private bool CheckLineTypeShapeFileIsExisted(string shapeFileName)
        {
            bool isFind = false;

            // acadPrefix holds the support search folders as one semicolon-separated string.
            object obj = Application.GetSystemVariable("acadPrefix");
            string sysFilePaths = obj.ToString();

            List<string> filePaths = sysFilePaths.Split(';').ToList<string>();

            foreach (string filePath in filePaths)
            {
                // Empty pieces, such as the one after a trailing semicolon, and folders that no
                // longer exist are skipped.
                if (!System.IO.Directory.Exists(filePath))
                {
                    continue;
                }

                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(filePath);

                System.IO.FileInfo[] dbfs = dirInfo.GetFiles("*.shx");

                foreach (System.IO.FileInfo fileInfo in dbfs)
                {
                    // Case-insensitive match on the bare file name. Because Contains also covers
                    // equality, a shorter name matches any .shx whose name contains it: "abc"
                    // matches "xabcx.shx".
                    if (fileInfo.Name.ToUpper().Equals(shapeFileName.ToUpper()) ||
                        fileInfo.Name.ToUpper().Contains(shapeFileName.ToUpper()))
                    {
                        isFind = true;
                        break;
                    }
                }

                // Stops at the first folder with a match; without this the outer loop would keep
                // scanning the other folders.
                if (isFind)
                {
                    break;
                }
            }

            // False when no folder matched, including when acadPrefix is empty.
            return isFind;
        }


        /// <summary>
        /// 展示文字替换窗体
        /// </summary>
        /// <returns>返回是否显示成功</returns>
        private bool ShowDialog()
        {
            // Any failure while building or showing the form gives false; CheckAndReplace does not
            // look at the result.
            try
            {
                // 初始化替换字体窗体
                m_ReplaceLineType = new ReplaceLineType();
                m_ReplaceLineType.StartPosition = FormStartPosition.CenterScreen;

                // Load fills the list box, and SelectedIndexChanged then fills the name boxes, so
                // the handlers must be attached before the form is shown.
                m_ReplaceLineType.Load += M_ReplaceLineType_Load;

                m_ReplaceLineType.btnReplace.Click += BtnReplace_Click;
                m_ReplaceLineType.btnExit.Click += BtnExit_Click;
                m_ReplaceLineType.btnSave.Click += BtnSave_Click;

                m_ReplaceLineType.btnBrowse.Click += BtnBrowse_Click;
                m_ReplaceLineType.lbLineTypeStyle.SelectedIndexChanged += LbLineTypeStyle_SelectedIndexChanged;

                // 显示文字替换的窗体
                Application.ShowModelessDialog(m_ReplaceLineType);
                // The form is modeless, so this returns as soon as it is shown; everything after
                // that happens in the handlers, working on lineTypeStyleInfs.
                return true;

            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// 浏览文件对话框
        /// </summary>
        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog fdlg = new OpenFileDialog();

            // The dialog opens in the same folder that the replace step copies chosen shape files
            // into.
            object obj = Application.GetSystemVariable("DGNMAPPINGPATH");
            string defaultDirectory = obj.ToString();
            fdlg.InitialDirectory = defaultDirectory;

            fdlg.Filter = "形字体|*.shx";

            fdlg.RestoreDirectory = true;

            fdlg.FilterIndex = 1;

            // 显示选择文件对话框
            if (fdlg.ShowDialog() == DialogResult.OK)
            {// 获取文件路径
               
                // The text box shows the full path, while the entry keeps the bare name for
                // matching and the path for copying.
                m_ReplaceLineType.tbNewShxFileName.Text = (fdlg.FileName);
                //修改
                if (m_ReplaceLineType.lbLineTypeStyle.SelectedItem != null)
                {
                    // Updates the selected entry in place; with no selection the path only shows
                    // in the text box and no entry records it.
                    LineTypeStyleInf lsInf = GetLineTypeStyleInf(m_ReplaceLineType.lbLineTypeStyle.SelectedItem.ToString());

                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(fdlg.FileName);
                    // NewShxName and NewShxPath are set together here, so entries picked in this
                    // dialog always have both.
                    lsInf.NewShxName = fileInfo.Name;
                    lsInf.NewShxPath = fdlg.FileName;
                }
            }
        }

        /// <summary>
        /// 线型样式选择后的事件
        /// </summary>
        private void LbLineTypeStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guards against the event firing while the selection is being cleared.
            if (m_ReplaceLineType.lbLineTypeStyle.SelectedItem != null)
            {
                SetLineType(m_ReplaceLineType.lbLineTypeStyle.SelectedItem.ToString());
            }
        }


        /// <summary>
        /// 保存界面修改到xml文件中
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            // Errors while reading or writing the XML are shown to the user rather than passed on.
            try
            {
                //检查是否已设置,未设置的不保存
                bool isFinished = CheckUserSet();

                // Saving is all or nothing: if any entry lacks a usable new shape file, no entry
                // is written.
                if (!isFinished)
                {
                    return;
                }

                // First save: the file is created with an empty root so the load below always
                // finds one.
                if (!System.IO.File.Exists(saveXmlPath))
                {
                    CreateEmptyXmlFile(saveXmlPath);
                }

                XDocument xmDoc = XDocument.Load(saveXmlPath);
                XElement rootElement = xmDoc.Root;

                foreach (LineTypeStyleInf lsInf in lineTypeStyleInfs)
                {
                    // Exact, case-sensitive match on LineTypeName here, while the XML lookup used
                    // by Replace ignores case.
                    IEnumerable<XElement> ltSyleElements = rootElement.Elements(nodeName).Where(item => item.Element("LineTypeName").Value == lsInf.LineTypeName);

                    if (ltSyleElements != null && ltSyleElements.Count() > 0)
                    {
                        // Existing entries are updated in place, so saving twice does not
                        // duplicate a linetype.
                        UpdateTextStyleXElement(lsInf, ltSyleElements.First());
                    }
                    else
                    {
                        XElement lsElement = GenerateTextStyleXElement(lsInf);
                        rootElement.Add(lsElement);
                    }
                }

                // Entries for linetypes not in the current drawing are left as they were in the
                // file.
                xmDoc.Save(saveXmlPath);

                MessageBox.Show("文字替换样式保存成功！");

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 检查配置
        /// </summary>
        /// <returns></returns>
        private bool CheckUserSet() {
            // Every entry is checked; the user can stop the prompts early with No, and the result
            // is then false.
            bool isFinished = true;
            foreach (LineTypeStyleInf lsInf in lineTypeStyleInfs)
            {
                // No shape file was chosen for this linetype yet.
                if (string.IsNullOrEmpty(lsInf.NewShxName))
                {
                    isFinished = false;

                    DialogResult dialogRes = MessageBox.Show("线型样式：" + lsInf.LineTypeName + ",字形文件：" + lsInf.NewShxName + "为空！\n" + "是否继续提示？",
                        "保存提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                    if (dialogRes == DialogResult.No)
                    {
                        return isFinished;
                    }
                }
                else if (!CheckLineTypeShapeFileIsExisted(lsInf.NewShxName))
                {
                    isFinished = false;

                    DialogResult dialogRes = MessageBox.Show("线型样式：" + lsInf.LineTypeName + ",字形文件：" + lsInf.NewShxName + "存在！\n" + "是否继续提示？",
                        "保存提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                    if (dialogRes == DialogResult.No)
                    {
                        return isFinished;
                    }
                }
            }

            // True only when every entry has a name that is found on the search path.
            return isFinished;
        }


        /// <summary>
        /// 退出界面
        /// </summary>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            // Close is followed by Dispose, so this form instance cannot be shown again; a later
            // ShowDialog creates a new one.
            m_ReplaceLineType.Close();
            m_ReplaceLineType.Dispose();
        }


        /// <summary>
        /// 替换显示图文件的命令
        /// </summary>
        private void BtnReplace_Click(object sender, EventArgs e)
        {

            // The same check as Save, so the user is prompted for each unresolved entry here as
            // well.
            bool isFinished= CheckUserSet();

            // When true, entries that are still unresolved take their values from
            // LineStyleSet.xml.
            bool isReplaceByXml = false;

            if (!isFinished)
            {
                DialogResult dialogRes = MessageBox.Show("发现字形文件不存在，是否用已保存的样式文件中的字形名替换？",
                   "替换提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                if (dialogRes == DialogResult.Yes)
                {
                    isReplaceByXml = true;
                }
            }

            string fontmapFilePath = "";
            //获取文字替换文件的路径
            object obj = Application.GetSystemVariable("DGNMAPPINGPATH");
            // The copy target is built by plain concatenation with the file name, so this folder
            // value must end with a separator for the file to land inside it.
            fontmapFilePath = obj.ToString();

            using (Database database = new Database(false, true))
            {
                database.ReadDwgFile(dwgFileName, FileOpenMode.OpenForReadAndAllShare, true, "");
                database.CloseInput(true);

                using (Transaction transact = database.TransactionManager.StartTransaction())
                {
                    LinetypeTable ltt = transact.GetObject(database.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;

                    foreach (ObjectId item in ltt)
                    {
                        LinetypeTableRecord ltr = transact.GetObject(item, OpenMode.ForRead) as LinetypeTableRecord;

                        // Each drawing linetype is matched by name against the problem list;
                        // linetypes not in the list are left untouched.
                        for (int i = 0; i < lineTypeStyleInfs.Count; i++)
                        {
                            LineTypeStyleInf lsInf = lineTypeStyleInfs[i];

                            if (ltr.Name == lsInf.LineTypeName)
                            {
                                // Resolved entries keep their chosen values; only unresolved ones
                                // may fall back to the XML.
                                if (string.IsNullOrEmpty(lsInf.NewShxName) || !CheckLineTypeShapeFileIsExisted(lsInf.NewShxName))
                                {
                                    if (isReplaceByXml)
                                    {
                                        //如果不存在则用已保存的xml文件中的字形替换
                                        bool isExisted = false;
                                        // Replaces only the local variable, so the list entry and
                                        // the dialog are unchanged. If no saved entry exists, a
                                        // blank object comes back and the empty-name check below
                                        // skips this linetype.
                                        lsInf = GetSaveXmlPathLineTypeStyleInf(ltr.Name, out isExisted);
                                    }
                                }

                                //如果为空不替换
                                if (!string.IsNullOrEmpty(lsInf.NewShxName))
                                {
                                    ltr.UpgradeOpen();

                                    int lineCount = ltr.NumDashes;

                                    for (int g = 0; g < lineCount; g++)
                                    {
                                        ObjectId tstyleId = ltr.ShapeStyleAt(g);

                                        if (tstyleId != ObjectId.Null)
                                        {
                                            DBObject tstyleObj = transact.GetObject(tstyleId, OpenMode.ForRead);

                                            if (tstyleObj is TextStyleTableRecord)
                                            {
                                                TextStyleTableRecord tstr = tstyleObj as TextStyleTableRecord;

                                                tstr.UpgradeOpen();

                                                // As in the scan, only unnamed styles get the new
                                                // shape file; named text styles of the same linetype
                                                // keep theirs.
                                                if (string.IsNullOrEmpty(tstr.Name))
                                                {

                                                    // Only the bare file name is stored, so the file
                                                    // must be found on the search path; the copy below
                                                    // places it in the DGNMAPPINGPATH folder.
                                                    tstr.FileName = lsInf.NewShxName;

                                                }

                                                tstr.DowngradeOpen();

                                            }

                                        }

                                    }

                                    //默认保存到cad系统下
                                    string fullPath = fontmapFilePath + lsInf.NewShxName;

                                    // File.Copy overwrites a file of the same name already in the
                                    // target folder. It throws when NewShxPath
                                    // is null, which happens for values loaded from XML that had
                                    // no path. That exception leaves the handler before Commit
                                    // and SaveAs, so nothing is saved.
                                    System.IO.File.Copy(lsInf.NewShxPath, fullPath, true);

                                    ltr.DowngradeOpen();
                                }

                                // Names are unique within the table, so once a match is handled
                                // the rest of the list need not be checked.
                                break;
                            }
                         
                        }
                    }

                    // The edits become part of the side database only when the transaction
                    // commits, which must happen before SaveAs writes the file.
                    transact.Commit();
                    // 保存DWG文件
                }
                // Overwrites the original drawing in a fixed DWG format, whatever format it had
                // before.
                database.SaveAs(dwgFileName, true, DwgVersion.AC1021, database.SecurityParameters);


            }
        }

        /// <summary>
        /// Runs when the form first loads: it refills the list box from the scan result and selects
        /// the first item, which calls SetLineType through SelectedIndexChanged.
        /// </summary>
        private void M_ReplaceLineType_Load(object sender, EventArgs e)
        {
            m_ReplaceLineType.lbLineTypeStyle.Items.Clear();

            foreach (LineTypeStyleInf item in lineTypeStyleInfs)
            {
                m_ReplaceLineType.lbLineTypeStyle.Items.Add(item.LineTypeName);
            }
            
            m_ReplaceLineType.lbLineTypeStyle.SelectedIndex = 0;
        }

        /// <summary>
        /// 设置线型
        /// </summary>
        /// <param name="lineTypeName"></param>
        private void SetLineType(string lineTypeName)
        {

            // An unknown name gives a blank entry, so both boxes are cleared rather than failing.
            LineTypeStyleInf lsInf = GetLineTypeStyleInf(lineTypeName);

            m_ReplaceLineType.tbOldShxFileName.Text = lsInf.OldShxName;
            m_ReplaceLineType.tbNewShxFileName.Text = lsInf.NewShxName;
        }

        /// <summary>
        /// 获取线型样式
        /// </summary>
        private LineTypeStyleInf GetLineTypeStyleInf(string lineTypeName)
        {
            // Default result when no entry matches; this object is not in the list, so changes
            // made to it are lost.
            LineTypeStyleInf lsInf = new LineTypeStyleInf();

            IEnumerable<LineTypeStyleInf> ltEnumer= lineTypeStyleInfs.Where(item =>item.LineTypeName.Equals(lineTypeName));

            if (ltEnumer != null && ltEnumer.Count() > 0)
            {
                // Returns the list's own object, so callers that change it change the shared list.
                lsInf = ltEnumer.First();
            }

            return lsInf;
        }

        #region 保存和赋值

        /// <summary>
        /// 保存样式文件
        /// </summary>
        /// <param name="filePath"></param>
        private void CreateEmptyXmlFile(string filePath)
        {
            // Writes a UTF-8 document with just an empty root element, ready for BtnSave_Click to
            // add LineStyle entries.
            XDocument newdoc = new XDocument(
              new XDeclaration("1.0", "UTF-8", "yes"),
              new XElement(rootName));

            newdoc.Save(filePath);
        }

        /// <summary>
        /// 生成文字样式的xml元素
        /// </summary>
        /// <param name="tsInf"></param>
        /// <returns></returns>
        private XElement GenerateTextStyleXElement(LineTypeStyleInf tsInf)
        {
            XElement tsElement = new XElement(nodeName);

            // One child element per public property, named after the property, so the XML layout
            // follows the shape of LineTypeStyleInf.
            System.Reflection.PropertyInfo[] propertyInfos = tsInf.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo item in propertyInfos)
            {
                XElement tempElement = new XElement(item.Name, item.GetValue(tsInf, null).ToString());

                tsElement.Add(tempElement);
            }

            return tsElement;
        }

        /// <summary>
        /// 更新文字样式的xml元素
        /// </summary>
        /// <param name="textStyle"></param>
        /// <returns></returns>
        private XElement UpdateTextStyleXElement(LineTypeStyleInf lsInf, XElement textStyle)
        {

            // With a null element a new, unattached element is filled and returned; the caller
            // must add it to a document.
            if (textStyle == null)
            {
                textStyle = new XElement(nodeName);
            }

            System.Reflection.PropertyInfo[] propertyInfos = lsInf.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo item in propertyInfos)
            {
                // Existing children are overwritten and missing ones added, so older entries gain
                // any newly added property.
                if (textStyle.Element(item.Name) != null)
                {
                    textStyle.Element(item.Name).Value = item.GetValue(lsInf, null).ToString();
                }
                else
                {
                    XElement tempElement = new XElement(item.Name, item.GetValue(lsInf, null).ToString());
                    textStyle.Add(tempElement);
                }
            }

            return textStyle;
        }


        /// <summary>
        /// 获取已保存的线性样式设置
        /// </summary>
        /// <param name="lineTypeStyleName"></param>
        /// <returns></returns>
        private LineTypeStyleInf GetSaveXmlPathLineTypeStyleInf(string lineTypeStyleName, out bool isFind)
        {
            // Starts blank, so every early return below gives empty names, which the replace step
            // treats as no replacement.
            LineTypeStyleInf lsInf = new LineTypeStyleInf();

            isFind = false;
            if (string.IsNullOrEmpty(lineTypeStyleName))
            {
                return lsInf;
            }

            // Only called when isReplaceByXml is set; if LineStyleSet.xml was never saved,
            // the blank object is returned.
            if (!System.IO.File.Exists(saveXmlPath))
            {
                return lsInf;
            }
            XDocument xmDoc = XDocument.Load(saveXmlPath);
            if (xmDoc == null)
            {
                return lsInf;
            }


            XElement rootElement = xmDoc.Root;
            if (rootElement == null)
            {
                return lsInf;
            }

            // Case-insensitive name match; with several matching entries the first one wins.
            IEnumerable<XElement> ltSyleElements = rootElement.Elements(nodeName).Where(item => item.Element("LineTypeName").Value.ToUpper() == lineTypeStyleName.ToUpper());
            XElement ltSyleElement = null;
            if (ltSyleElements != null && ltSyleElements.Count() > 0)
            {
                ltSyleElement = ltSyleElements.First();
                isFind = true;
            }

            if (ltSyleElement == null)
            {
                return lsInf;
            }

            System.Reflection.PropertyInfo[] propertyInfos = lsInf.GetType().GetProperties();

            string eleValue = "";
            foreach (System.Reflection.PropertyInfo item in propertyInfos)
            {
                eleValue = "";
                if (ltSyleElement.Element(item.Name) != null)
                {
                    eleValue = ltSyleElement.Element(item.Name).Value.ToString();
                }

                // Empty or missing elements leave the property at its default: an empty string, or
                // null for NewShxPath.
                if (!string.IsNullOrEmpty(eleValue))
                {
                    item.SetValue(lsInf, eleValue, null);
                }
            }

            return lsInf;

        }

        #endregion

    }


    /// <summary>
    /// 线型
    /// </summary>
    public class LineTypeStyleInf
    {

        /// <summary>
        /// Names start empty, so name checks can use IsNullOrEmpty without a null guard; NewShxPath
        /// starts as null until a file is chosen.
        /// </summary>
        public LineTypeStyleInf()
        {
            LineTypeName = "";
            OldShxName = "";
            NewShxName = "";
        }

        /// <summary>
        /// 线型样式名称
        /// </summary>
        public string LineTypeName { get; set; }

        /// <summary>
        /// 原文件名字
        /// </summary>
        public string OldShxName { get; set; }

        /// <summary>
        /// 新的文件名称
        /// </summary>
        public string NewShxName { get; set; }

        /// <summary>
        /// 新文件路径
        /// </summary>
        public string NewShxPath { get; set; }

    }

}
