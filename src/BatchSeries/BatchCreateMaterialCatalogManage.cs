/*
 * Builds a material list drawing for one project and discipline. It fetches material rows from the
 * server, shows a modeless dialog where the user picks a table size and a drawing scale, and
 * previews the rows in a grid. On OK it inserts as many title frames as the rows need and writes
 * each row as centered text inside them. The constructor loads the data, registers the text style
 * and wires the dialog events. Picking a size loads that table's config (columns, rows per page,
 * offsets), and picking a scale rescales the stored offsets. These layout fields are shared
 * between the handlers and the insertion methods, so size and scale must be settled before OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.ResourceDialog.ShareDialog;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using MelleRia.Cad.DataInteraction.Material;
using MelleRia.Cad.Common.Common;

namespace MelleRia.Cad.PlugIn.BatchSeries
{
    /// <summary>
    /// Holds the dialog, the fetched rows and the layout state. Each layout value is kept in
    /// drawing units at the current scale.
    /// </summary>
    internal class BatchCreateMaterialCatalogManage
    { 
        /// <summary>
        /// Created in InitialDialog. Every handler reads its controls, so it must exist before any
        /// event fires.
        /// </summary>
        public BatchCreateMaterialCatalog m_batchCreateMaterialCatalog;
        public List<FrameManageTypeInfoDTO> catalogMenus = new List<FrameManageTypeInfoDTO>();

        /// <summary>
        /// Column layout of the selected table. It is replaced whenever a size config loads, and it
        /// drives both the preview grid columns and the text placement for each cell.
        /// </summary>
        List<CatalogColumn> currentColInfo = new List<CatalogColumn>();

        //获取材料表信息
        static bool m_HaveCode;

        /// <summary>
        /// Form (block) names from the config. A chosen size is matched to the first name in this
        /// list that contains it.
        /// </summary>
        private List<string> mFormList;
        private List<string> mSizeList;
        /// <summary>
        /// Text of the selected scale, such as "100" for 1:100. It is converted to a double
        /// wherever text height, column width or frame info need the factor.
        /// </summary>
        public string m_strOneToScale = "1";
        /// <summary>
        /// The factor every stored offset is currently multiplied by. It starts at 1, so config
        /// values are first taken as-is and later rescaled.
        /// </summary>
        public double m_beforeScale = 1;

        List<MaterialDTO> MatetialInfos;

        private string blockName;    //当前选择图框名称
        private string TypeName;      //分类名称
        /// <summary>
        /// Rows placed in one column of one frame; it comes from the config.
        /// </summary>
        private int PageLine;  //每页多少行
        /// <summary>
        /// Config offsets multiplied by the scale. XIndex also sets the horizontal step from one
        /// frame to the next.
        /// </summary>
        private double XIndex;
        private double YIndex;
        /// <summary>
        /// The point picked when the first frame was inserted. All table text is placed relative to
        /// it.
        /// </summary>
        public double XPoint;
        public double YPoint;
        /// <summary>
        /// ColumnHeight is the height of one row. DistanceFrames is the horizontal gap between the
        /// first and second column on the same page.
        /// </summary>
        public double ColumnHeight;
        public double DistanceFrames;
        /// <summary>
        /// Id of the text style created in the constructor. It is assigned to every inserted text.
        /// </summary>
        private ObjectId pointID;       //存储表格文字样式ID

        private CreateFrameInfo frameInfo = new CreateFrameInfo();
        /// <summary>
        /// Position of the most recently inserted frame; InsertFrame updates it.
        /// </summary>
        public Point3d FirstPosition;
        /// <summary>
        /// Rescaled along with the other offsets: 50 at 1:1 becomes 5000 at 1:100.
        /// </summary>
        public double FromInterval=50; //图框间距 mm
        public string PrjID;
        public string WbsID;
        /// <summary>
        /// Columns of rows per page, from the config.
        /// </summary>
        public int ColumnNum;//一页生成几列材料表
        /// <summary>
        /// /构造方法
        /// </summary>
        /// <param name="curNode"></param>
        /// <param name="curDoc"></param>
        /// <param name="curDrawingDTO">当前用户专业</param>
        /// <param name="HasCode">是否有物料编码 为true时为包含物料编码</param>
        public BatchCreateMaterialCatalogManage(TreeNode curNode, Document curDoc, DrawingInfoDTO curDrawingDTO, bool HasCode)
        {
            // The tree node's Tag must be a ProjectFolderDTO; any other tag leaves prjDto null,
            // and the next line then throws a NullReferenceException.
            var prjDto = curNode.Tag as ProjectFolderDTO;

            PrjID = prjDto.PrjID;
            WbsID = curDrawingDTO.MajorID;
            //获取材料表明细
            if (HasCode)
            {
                // HasCode chooses both the fetch and m_HaveCode. Because m_HaveCode is static, it
                // also picks the config manager instance for every later lookup, in this object
                // and in any other instance.
                MatetialInfos = GetInfos(prjDto.PrjID, WbsID);
                m_HaveCode = true;

            }
            else {

                MatetialInfos = GetInfosNoCode(prjDto.PrjID, WbsID);
                m_HaveCode = false;
            }
            // An empty list stops construction before the text style is created or the dialog is
            // built.
            if (MatetialInfos.Count == 0)
                throw new Exception("此项目，专业下材料表数据为：0");

            // Creating the text style writes to the database, so the document is locked. The
            // dialog is modeless and runs outside any command.
            using (curDoc.LockDocument())
            {
                //创建字体样式
                pointID = CADBase.AddTextStyle(curDoc.Database, "GW_HT", "黑体.ttf", string.Empty);
            }

           // Both lists come from the config instance that matches m_HaveCode.
           mFormList = CatalogConfigMaterialManager.GetInstance(m_HaveCode).FormNameList;
           mSizeList = CatalogConfigMaterialManager.GetInstance(m_HaveCode).SizeList;
            InitialDialog();
        }

        #region //初始化对话框信息
        public void InitialDialog()
        {
            m_batchCreateMaterialCatalog = new BatchCreateMaterialCatalog();

            // Load runs on the first Show, after the size handler has already run once.
            m_batchCreateMaterialCatalog.Load += M_batchCreateMaterialCatalog_Load;
            m_batchCreateMaterialCatalog.cbxTableCatalog.SelectedValueChanged += CbxTableCatalog_SelectedValueChanged;
            m_batchCreateMaterialCatalog.bt_Ok.Click += bt_Ok_Click;
            m_batchCreateMaterialCatalog.comBo_Scale.SelectedValueChanged += comBo_Scale_SelectedValueChanged;
            

            foreach (string size in mSizeList)
            {
                m_batchCreateMaterialCatalog.cbxTableCatalog.Items.Add(size);
            }

            m_batchCreateMaterialCatalog.bt_Cancle.Click += bt_Cancle_Click;

            // Selecting index 0 raises the combo's selection events, so the first size config and
            // the grid are loaded before Show. If mSizeList is empty, this throws
            // ArgumentOutOfRangeException.
            m_batchCreateMaterialCatalog.cbxTableCatalog.SelectedIndex = 0;

            m_batchCreateMaterialCatalog.Show();
        }

        //初始化窗口
        public void M_batchCreateMaterialCatalog_Load(object sender, EventArgs e)
        {
            //初始化比例           
            string[] defeatScaleList = GlobalData.Scale.Split(',');
            // Filling the combo and then selecting an entry fires
            // comBo_Scale_SelectedValueChanged. That handler rescales the offsets, which were
            // loaded at factor 1, to the default scale. If the default scale is not listed, the
            // first entry is used instead.
            m_batchCreateMaterialCatalog.comBo_Scale.Items.AddRange(defeatScaleList);
            var index = m_batchCreateMaterialCatalog.comBo_Scale.Items.IndexOf(GlobalData.FrameDefeatScale);
            if (index != -1)
            {
                m_batchCreateMaterialCatalog.comBo_Scale.SelectedIndex = index;
            }
            else
            {
                m_batchCreateMaterialCatalog.comBo_Scale.SelectedIndex = 0;
            }           
        }

        //选中表格名称获得当前表格信息
        private void CbxTableCatalog_SelectedValueChanged(object sender, EventArgs e)
        {
            //当前选中的材料表当
            GetCurMaterialForm();

            //根据表格名称更新表格内容
            UpDateDwgCatalog();
        }
        /// <summary>
        /// 选取的插入名为picktext的目录页面
        /// </summary>
        private void bt_Ok_Click(object sender, EventArgs e)
        {
            // Hiding the dialog frees the drawing for the point prompt, and the result of that
            // prompt is read in the first InsertFrame call.
            m_batchCreateMaterialCatalog.Hide();
            Document curDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // Frames needed is ceil(rows / (PageLine × ColumnNum)). For example, 230 rows with 50
            // lines and 2 columns gives ceil(2.3) = 3 frames.
            int IncludedFrames = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(MatetialInfos.Count) / (PageLine * ColumnNum)));
            bool isIn = false;
            using (curDoc.LockDocument())
            {
                // Validates the selected frame and fills frameInfo before anything is inserted. A
                // throw here aborts the whole OK action.
                GetFrame(TypeName, blockName);
                for (int i = 0; i < IncludedFrames; i++)
                {
                    if (i == 0)
                    {
                        // The first frame is placed from the origin with an x of -FromInterval,
                        // and it records the picked point in XPoint and YPoint.
                        isIn = InsertFrame(-FromInterval, new Point3d(), true);
                    }
                    else
                    {                        
                        // Each later frame gets the previous frame's position through
                        // FirstPosition, with an x offset of XIndex - FromInterval.
                        isIn = InsertFrame(-FromInterval + XIndex, FirstPosition, false);
                    }
                }
            }
            // isIn holds only the last InsertFrame result. InsertFrame either returns true or
            // throws, so isIn is true whenever at least one frame was inserted.
            if (isIn)
            {
                int count = MatetialInfos.Count;//总行数
                int maxrowZier = PageLine * ColumnNum;//每张图可以放几行
                               
                // All rows fit on one page. Up to PageLine rows go into one column; otherwise the
                // rest go into a second column shifted by DistanceFrames. For example, 80 rows
                // with 50 lines gives rows 0–49 and 50–79.
                if (count < maxrowZier)
                {
                    //一张图放得下,从第一张图框的位置进行放置
                    if (count <= PageLine)
                    {
                        InsertMaterialInfoColumn(this.XIndex + this.XPoint, this.YIndex + this.YPoint, this.ColumnHeight, MatetialInfos.GetRange(0, count));
                    }
                    else
                    {
                        InsertMaterialInfoColumn(this.XIndex + this.XPoint, this.YIndex + this.YPoint, this.ColumnHeight, MatetialInfos.GetRange(0, PageLine));
                        InsertMaterialInfoColumn(this.XIndex + this.XPoint + DistanceFrames, this.YIndex + this.YPoint, this.ColumnHeight, MatetialInfos.GetRange(PageLine, count-PageLine));
                    }

                }
                else
                {                   
                    // With one column per page, maxrowZier equals PageLine. For example, 120 rows
                    // with 50 lines gives 3 pages with slices of 50, 50 and 20. Page i is shifted
                    // i × (XIndex - FromInterval), the same step used between frames.
                    if (ColumnNum == 1)
                    {
                        //一页两百，一行五十插入
                        int pageNumber = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(count)/ maxrowZier));

                        double difXDis = XIndex - FromInterval;

                        int ingeterd = 0;
                        for (int i = 0; i < pageNumber; i++)
                        {
                            int rows = PageLine;//一张图的行数
                            // The last slice is trimmed so that GetRange stays within the list.
                            if (count - ingeterd < rows)
                            {
                                rows = count - ingeterd;
                            }
                            InsertMaterialInfoColumn(this.XIndex + this.XPoint + i * difXDis, this.YIndex + this.YPoint, this.ColumnHeight, MatetialInfos.GetRange(ingeterd, rows));
                            ingeterd += PageLine;//循环继续插入
                        }

                    }
                    else
                    {                        
                        //一页两百，两百五十插入x(如果只有两列则同两百)
                         
                        int pageNumber = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(count) / maxrowZier));

                        double difXDis = XIndex - FromInterval;

                        int ingeterd = 0;
                        for (int i = 0; i < pageNumber; i++)
                        {
                            int rows = PageLine;//放列一
                            if (count - ingeterd < rows)
                            {
                                rows = count - ingeterd;
                            }
                            InsertMaterialInfoColumn(this.XIndex + this.XPoint + i * difXDis, this.YIndex + this.YPoint, this.ColumnHeight, MatetialInfos.GetRange(ingeterd, rows));
                            ingeterd += PageLine;
                            // Skips the second column once the first column has used up the
                            // remaining rows.
                            if (ingeterd < count)
                            {
                                rows = PageLine;
                                if (count - ingeterd < rows)
                                {
                                    rows = count - ingeterd;
                                }
                                InsertMaterialInfoColumn(this.XIndex + this.XPoint + i * difXDis + this.DistanceFrames, this.YIndex + this.YPoint, this.ColumnHeight, MatetialInfos.GetRange(ingeterd, rows));//放列二
                                ingeterd += PageLine;//循环继续插入
                            }
                            
                        }

                    }
                   
                }
                
                
            }
            
            m_batchCreateMaterialCatalog.Close();
        }


        private void bt_Cancle_Click(object sender, EventArgs e)
        {
            m_batchCreateMaterialCatalog.Close();
        }
        #endregion

        #region//根据表格名称更新表格内容
        public void UpDateDwgCatalog()
        {
            // Columns are rebuilt from scratch each time the size changes.
            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Columns.Clear();

            // Looked up by the blockName that GetCurMaterialForm set. If that lookup failed, the
            // earlier blockName is still used here.
            DWGCatalogConfig curColInfo = CatalogConfigMaterialManager.GetInstance(m_HaveCode).GetConfigByType(blockName);
            if (curColInfo != null)
            {
                currentColInfo = curColInfo.colInfos;
            }
            else
            {
                MessageBox.Show("获取图纸目录配置文件失败！");
                return;
            }

            for (int j = 0; j < currentColInfo.Count; j++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                CatalogColumn info = currentColInfo[j];

                // A parent column with children adds one grid column per child, named
                // "Parent_Child", with a width of child width × 12 pixels. A plain column gets
                // width × 8, so a width of 20 becomes 160 pixels.
                if (info.IsHasChild)
                {
                    foreach (CatalogColumn childInfo in info.SubCatalogColumnLst)
                    {
                        DataGridViewTextBoxColumn childColunm = new DataGridViewTextBoxColumn();
                        childColunm.Name = info.Name + "_" + childInfo.Name;
                        childColunm.DataPropertyName = info.Name + "_" + childInfo.Name;
                        childColunm.HeaderText = info.Name + "_" + childInfo.Name;
                        int index = m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Columns.Add(childColunm);
                        m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Columns[index].Width = Convert.ToInt32(childInfo.Width) * 12;
                    }
                }
                else
                {
                    column.Name = info.Name;
                    column.DataPropertyName = info.Name;
                    column.HeaderText = info.Name;
                    int index = m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Columns.Add(column);
                    m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Columns[index].Width = Convert.ToInt32(info.Width) * 8;
                }
            }
            if ((MatetialInfos != null) && (MatetialInfos.Count > 0))
            {
                foreach (var info in MatetialInfos)
                {
                    int index = m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows.Add();

                    // Cells are indexed by grid column; a parent with children adds one grid column
                    // for each child.
                    int cellIndex = 0;
                    // Fixed header names are mapped to MaterialDTO properties. A name not listed
                    // here leaves its cell empty.
                    for (int j = 0; j < currentColInfo.Count; j++)
                    {
                        if (currentColInfo[j].Name.Equals("标号"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.SortIndex;
                        }
                        else if (currentColInfo[j].Name.Equals("标准号或图号"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Standard;
                        }
                        else if (currentColInfo[j].Name.Equals("名称"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Name;
                        }
                        else if (currentColInfo[j].Name.Equals("规格"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Specs;
                        }
                        else if (currentColInfo[j].Name.Equals("数量"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Number;
                        }
                        else if (currentColInfo[j].Name.Equals("单位"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Unit;
                        }
                        else if (currentColInfo[j].Name.Equals("材料"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Material;
                        }
                        else if (currentColInfo[j].Name.Equals("单重"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Weight;
                        }
                        else if (currentColInfo[j].Name.Equals("总重"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.TotalWeight;
                        }
                        else if (currentColInfo[j].Name.Equals("备注"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Remark;
                        }
                        else if (currentColInfo[j].Name.Equals("物料编码"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Code;
                        }
                        else if (currentColInfo[j].Name.Equals("物料名称"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Name;
                        }
                        else if (currentColInfo[j].Name.Equals("标准或图号"))
                        {
                            m_batchCreateMaterialCatalog.dgv_FrameInfoListView.Rows[index].Cells[cellIndex].Value = info.Standard;
                        }
                        cellIndex += currentColInfo[j].IsHasChild ? currentColInfo[j].SubCatalogColumnLst.Count : 1;
                    }
                }
            }
        }
        #endregion
        
        private void comBo_Scale_SelectedValueChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 throws a FormatException if the combo text is not an integer.
            int curScale = Convert.ToInt32(m_batchCreateMaterialCatalog.comBo_Scale.Text);
            // Offsets are rescaled only on a real change. Each value is divided by the old factor
            // and multiplied by the new one, so XIndex 300 at 1:1 becomes 30000 at 1:100, and
            // returns to 300 if 1 is chosen again.
            if (m_beforeScale != curScale)
            {
                m_strOneToScale = m_batchCreateMaterialCatalog.comBo_Scale.Text;
                //修改偏移量
                FromInterval = (FromInterval / m_beforeScale) * Convert.ToDouble(m_strOneToScale);
                XIndex = (XIndex / m_beforeScale) * Convert.ToDouble(m_strOneToScale);
                YIndex = (YIndex / m_beforeScale) * Convert.ToDouble(m_strOneToScale);
                XPoint = (XPoint / m_beforeScale) * Convert.ToDouble(m_strOneToScale);
                YPoint = (YPoint / m_beforeScale) * Convert.ToDouble(m_strOneToScale);
                ColumnHeight = (ColumnHeight / m_beforeScale) * Convert.ToDouble(m_strOneToScale);
                DistanceFrames = (DistanceFrames / m_beforeScale) * Convert.ToDouble(m_strOneToScale);
                m_beforeScale = curScale;
            }

        }

        //获取需要插入的材料表
        /// <summary>
        /// 当前选中要批量生成的表格
        /// </summary>
        private void GetCurMaterialForm()
        {
            // Substring match against the selected size text; the first matching form name in list
            // order wins.
            string addName = mFormList.Find(a => a.IndexOf(m_batchCreateMaterialCatalog.cbxTableCatalog.Text) > -1);

            // On failure, the previous table settings stay in effect, and the grid refresh that
            // follows still uses the old blockName.
            if (addName == null)
            {
                MessageBox.Show("获取图框失败，图幅为:" + m_batchCreateMaterialCatalog.cbxTableCatalog.Text);
                return;
            }

            var configDTO = CatalogConfigMaterialManager.GetInstance(m_HaveCode).GetConfigByType(addName);
            
            if (configDTO != null)
            {
                currentColInfo = configDTO.colInfos;
                // TypeName and the layout values are read from the manager's static state after
                // the GetConfigByType call.
                TypeName = CatalogConfigMaterialManager.SelectedType;
                blockName = addName;
                PageLine = CatalogConfigMaterialManager.OnePageLine;
                // The offsets are reset here from the config and expressed in the current scale m_beforeScale.
                XIndex = CatalogConfigMaterialManager.XIndex * m_beforeScale;
                YIndex = CatalogConfigMaterialManager.YIndex * m_beforeScale;
                ColumnHeight = CatalogConfigMaterialManager.ColumnHeight * m_beforeScale;
                ColumnNum = CatalogConfigMaterialManager.ColumnNumber;
                DistanceFrames = CatalogConfigMaterialManager.Distance * m_beforeScale;
              
            }
            else
            {
                MessageBox.Show("获取材料表配置文件失败，未配置Materialconfig.xml或者和LayerName名和图框块名未匹配");
                return;
            }            
        }



        List<MaterialDTO> GetInfos(string prjID,string majorID)
        {
            // Rows with material codes, from the server.
            return MelleRia.Cad.DataInteraction.ServerProjectData.GetMaterialCatalogInfos(prjID, majorID);
        }
        /// <summary>
        /// 没有物料编码
        /// </summary>
        List<MaterialDTO> GetInfosNoCode(string prjID, string majorID)
        {
            // Same fetch without material codes; this is used when HasCode is false.
            return MelleRia.Cad.DataInteraction.ServerProjectData.GetMaterialCatalogInfosNoCode(prjID, majorID);
        }


        List<MaterialDTO> GetInfosTest()
        {
            return MelleRia.Cad.DataInteraction.ServerProjectData.GetMaterialCatalogInfosTest();
        }

        /// <summary>
        /// 检查选择图框参数是否符合
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="blockName"></param>
        private void GetFrame(string typeName, string blockName)
        {
            #region
            // Maps each frame category in GlobalData.FrameType to the sorted .dwg file names in
            // its Block folder. Categories without a folder are left out.
            Dictionary<string, List<string>> pairs = new Dictionary<string, List<string>>();
            string[] frameArray = GlobalData.FrameType.Split(',');
            foreach (var type in frameArray)
            {
                string serverPath = GlobalData.g_strDrawingTemplatePath + @"local/图框目录/" + type + "/Block/";
                var fileList = new List<string>();

                DirectoryInfo framePath = new DirectoryInfo(serverPath);
                if (framePath.Exists)
                {
                    FileInfo[] fileInfos = framePath.GetFiles();
                    foreach (FileInfo nextFile in fileInfos)
                    {
                        // The extension is lowercased, so ".DWG" files count too.
                        if (".dwg" != nextFile.Extension.ToLower())
                        {
                            continue;
                        }
                        else
                        {
                            fileList.Add(nextFile.Name);
                        }
                    }
                    fileList.Sort();
                    pairs.Add(type, fileList);
                }
            }
            // This is a substring test on the comma-separated string. The exact category must also
            // be a key in pairs; otherwise list is null and the next check throws.
            if (!GlobalData.FrameType.Contains(typeName))
            {
                throw new Exception("获取材料表分类失败:" + typeName);
            }
            pairs.TryGetValue(typeName, out List<string> list);
            if (list == null || list.Count == 0)
            {
                throw new Exception("获取材料表图框数量为0，分类为:" + typeName);
            }
            if (!list.Contains(blockName + ".dwg"))
            {
                throw new Exception("获取材料表失败,块名称：" + blockName);
            }
            //获取大小，方向 {图框名称_方向_号01_修改者/审核人}
            string[] framename = blockName.Split('_');
            // blockName must have at least four parts separated by '_'. With fewer, indexing
            // throws an IndexOutOfRangeException. Parts 1 to 3 give the direction, size and sign
            // name, and part 0 is not read.
            frameInfo.frameType = typeName;  //图框分类
            frameInfo.direction = framename[1];   //方向
            frameInfo.size = framename[2];    //号
            // The scale is copied at call time, so a scale change after OK does not reach the
            // frames.
            frameInfo.scaleFactor = Convert.ToDouble(m_strOneToScale);   //比例
            frameInfo.tuqianName = framename[3];   //图签名称
            #endregion

        }
        /// <summary>
        /// 生成材料表图框 x:图框坐标距离第一个图框x轴坐标距离
        /// position 上一个图框左下角
        /// </summary>
        /// <param name="x"></param>
        /// <param name="position"></param>
        /// <param name="first"></param>
        /// <returns></returns>
        private bool InsertFrame(double x, Point3d position, bool first)
        {
            InsertFrameByInfo insertFrame = new InsertFrameByInfo(frameInfo);
            insertFrame.InsertFrameFuntion2(x, position, first);
            // A null id aborts the insert before any attributes are touched.
            ObjectId id = insertFrame.GetFrameID();
            if (id.IsNull)
                throw new Exception("修改属性前获取图框实体失败！");
            
            List<FrameAttributGroup> frameAttributGroups = new List<FrameAttributGroup>();
            FrameAttributTraverse traverse = new FrameAttributTraverse();
            frameAttributGroups.Add(traverse.GetAttributesGroup(id.OldIdPtr.ToInt64()));
            // The attribute dialog is never shown. Its read and OK handlers are called directly
            // with null arguments to fill the values from project data, and then each group is
            // written back to the block.
            EditAttributeDlg editBlockAttDlg = new EditAttributeDlg(PrjID, WbsID,
                "1:" + Convert.ToString(m_strOneToScale), frameAttributGroups, true);
            editBlockAttDlg.button_ReadMis_Click(null, null);
            editBlockAttDlg.button_OK_Click(null, null);
            foreach (var item in editBlockAttDlg.GetFrameAttributGroups())
            {
                traverse.SetAttributeValue(item);
            }
            // Only the first call reads the picked point. A result that is not a PromptPointResult
            // makes the cast null and throws a NullReferenceException.
            if (first)
            {
                PromptResult pr = insertFrame.GetResult();
                this.XPoint = (pr as PromptPointResult).Value.X;
                this.YPoint = (pr as PromptPointResult).Value.Y;
            }
            // Overwritten on every call, so it always holds the last inserted frame's position for
            // the next frame.
            this.FirstPosition = insertFrame.GetPosition();
            // Always returns true; failures are thrown as exceptions instead.
            return true;
        }
        /// <summary>
        /// 插入材料表信息
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="infos"></param>
        private void InsertMaterialInfo(double X, double Y, MaterialDTO infos)
        {
            Document curDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (curDoc.LockDocument())
            {
                using (Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
                {
                    List<DBText> mTextList = new List<DBText>(); //实例化一个列表
                    double InsX = X;
                    // Text sits on the vertical middle of the row, half a row height below its top
                    // edge Y.
                    double InsY = Y - (this.ColumnHeight) / 2;
                    foreach (CatalogColumn info in currentColInfo)
                    {
                        DBText mVertexText = new DBText();
                        string atTesxt = "";
                        // Finds the property whose name equals the column's ValueString. A null
                        // value gives "" for strings and "0" for other types. With no matching
                        // property, the text stays empty.
                        var propertys = infos.GetType().GetProperties();//使用反射获取对象的属性
                        foreach (var item in propertys)
                        {
                            if (item.Name == info.ValueString)
                            {
                                if (item.GetValue(infos, null) == null)
                                {
                                    if (item.PropertyType == typeof(string))
                                    {
                                        atTesxt = "";
                                    }
                                    else
                                    {
                                        atTesxt = 0.ToString();
                                    }
                                }
                                else
                                {
                                    atTesxt = item.GetValue(infos, null).ToString();
                                }
                               

                                break;
                            }
                        }
                        // Moves half a column width to the column's center. For widths of 10 and
                        // 20 at 1:100, the centers are X+500 and X+2000.
                        InsX = InsX + (info.Width * Convert.ToDouble(m_strOneToScale) / 2);
                        mVertexText.SetDatabaseDefaults();
                        // Text is 2.5 units high at 1:1 and 250 at 1:100.
                        mVertexText.Height = 2.5 * Convert.ToDouble(m_strOneToScale);
                        mVertexText.WidthFactor = info.WidthFactor;
                        mVertexText.HorizontalMode = TextHorizontalMode.TextCenter;
                        mVertexText.VerticalMode = TextVerticalMode.TextVerticalMid;
                        mVertexText.TextStyleId = pointID;
                        mVertexText.Rotation = System.Convert.ToDouble(info.Align);
                        //插入文字
                        InsertColumn(InsX, InsY, atTesxt, mVertexText);
                        //当文字大于栏位宽度时缩放文字
                        while (true)
                        {
                            // Empty text is skipped. Otherwise the width factor shrinks by 10% on
                            // each pass until the text fits within width × scale, for example 1.0,
                            // then 0.9, then 0.81.
                            if (string.IsNullOrEmpty(atTesxt))
                            {
                                break;
                            }
                            // The extents are measured after InsertColumn has set the string and
                            // the alignment.
                            double length = mVertexText.GeometricExtents.MaxPoint.X - mVertexText.GeometricExtents.MinPoint.X;

                            if (length > info.Width * Convert.ToDouble(m_strOneToScale))
                            {
                                mVertexText.WidthFactor = (mVertexText.WidthFactor) * 0.9;
                            }
                            else
                            {
                                break;
                            }
                        }


                        // The second half width brings InsX to the left edge of the next column.
                        InsX = InsX + (info.Width * Convert.ToDouble(m_strOneToScale) / 2);

                        mTextList.Add(mVertexText);
                    }
                    // All texts for the row are added together, then committed once.
                    foreach (DBText info in mTextList)
                    {
                        CADBase.AddToCurrentSpace(info);
                    }
                    tr.Commit();
                }
            }

        }
        /// <summary>
        /// 插入属性字段
        /// </summary>
        /// <param name="xIndex"></param>
        /// <param name="yIndex"></param>
        /// <param name="attr"></param>
        /// <param name="attTxt"></param>
        private DBText InsertColumn(double xIndex, double yIndex, string attr, DBText attTxt)
        {
            Point3d insertPoint = Point3d.Origin + new Vector3d(xIndex, yIndex, 0.0);
            attTxt.TextString = attr;
            attTxt.Position = insertPoint;
            // Position and alignment point are set to the same point. AdjustAlignment then
            // recomputes the position for centered, middle-aligned text against the working
            // database.
            attTxt.AlignmentPoint = insertPoint;
            attTxt.AdjustAlignment(HostApplicationServices.WorkingDatabase);
            return attTxt;
        }
        //插入材料表信息
        /// <summary>
        /// 插入材料表信息（X，Y）X，Y为第一栏的左上角插入点
        /// 插入列
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="ColumnH"></param>
        /// <param name="MaterialInfos"></param>
        private void InsertMaterialInfoColumn(double X, double Y,double ColumnH, List<MaterialDTO> MaterialInfos)
        {
             
            // Y is the top of the first row. Rows stack downward by ColumnH, so Y=1000 with
            // ColumnH=800 gives rows at 1000, 200 and -600.
            double difYdis = 0;
          
            foreach (MaterialDTO info in MaterialInfos)
            {
                InsertMaterialInfo(X, Y + difYdis, info);
                difYdis = difYdis - ColumnH;
            }
        }
    }
}
