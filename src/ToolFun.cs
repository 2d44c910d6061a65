/*
 * Static helper routines for a ZWCAD plug-in, covering drawing queries, user prompts, view
 * zooming, layer configuration lookup, text conversion and small network tasks. Most CAD helpers
 * act on the active document and open and close their own transaction, so they can be called on
 * their own without a caller-supplied transaction. The two layer-configuration readers load the
 * same layerTable.xml under GlobalData.g_strDrawingTemplatePath, one listing subjects and the
 * other listing one subject's layer names. The only shared state is the cached support path.
 * FileManageInfo is a separate holder for the outcome of handling one file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using dbCommon = MelleRia.Cad.Common;
using MelleRia.Cad.Common;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using MelleRia.Common.Base;
using MelleRia.Cad.DataInteraction;
using net = System.Net;


namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Holds only static members; apart from the user-support path cache, every method works from
    /// its arguments and the active document.
    /// </summary>
    public class ToolFun
    {
        /// <summary>
        /// Cache for UserSupportPath, filled on the first read that finds it null or empty.
        /// </summary>
        private static string _userSupportPath;
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y,
        int Width, int Height, int flags);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();
        /// <summary>
        /// zwcad用户数据路径
        /// </summary>
        public static string UserSupportPath
        {
            get
            {
                // The registry is read again on every access while the cached value is still null
                // or empty, so a missing value is not cached.
                if (string.IsNullOrEmpty(_userSupportPath))
                {
                    string registryKey = string.Empty;

                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKey);
                    // The "as string" cast leaves the cache null when the value is absent or is
                    // not a string.
                    _userSupportPath = key.GetValue("RoamableRootFolder") as string;
                }
                return _userSupportPath;
            }
        }
        /// <summary>
        /// 获取当前程序集路径
        /// </summary>
        /// <returns></returns>
        public static string GetAssemblyPath()
        {
            // CodeBase is a URI, so it goes through Uri.LocalPath to get a file path, and
            // backslashes become '/' so one separator is enough for splitting.
            string path = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath.Replace('\\', '/');
            string[] folders = path.Split('/');
            string retPath = "";
            // Rejoins every segment except the last, the file name, and keeps a trailing '/', e.g.
            // "C:/cad/plugin/x.dll" gives "C:/cad/plugin/".
            for (int i = 0; i < folders.Length - 1; i++)
            {
                retPath += folders[i] + "/";
            }

            return retPath;
        }

        /// <summary>
        /// 判断对象是不是模板构件
        /// </summary>
        /// <param name="entId">对象id</param>
        /// <returns></returns>
        public static bool IsTemplateEntity(ObjectId entId)
        {
            using (Transaction trans
                = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // The trailing arguments are openErased false and forceOpenOnLockedLayer true;
                // non-block entities become null through the cast, and the method then returns
                // false.
                BlockReference br = trans.GetObject(
                    entId,
                    OpenMode.ForRead,
                    false,
                    true) as BlockReference;

                if (null != br)
                {
                    string blockName = br.Name;
                    // The last '_'-separated part of the block name is compared with "GW",
                    // ignoring case, so "Beam_gw" and a bare "GW" both match but "GW_Beam" does
                    // not; the transaction is never committed because nothing is changed.
                    string[] names = blockName.Split('_');
                    if (string.Compare("GW", names[names.Length - 1], true) == 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 从路径获取文件名称
        /// </summary>
        /// <param name="path">pdm图纸路径或者矢量图路径</param>
        /// <returns></returns>
        public static string GetNameByPath(string path)
        {
            int i = path.LastIndexOf('.');
            int k = path.LastIndexOf('\\');
            // Both a '.' and a '\' must be present; paths using only '/' separators return "".
            if (i == -1 || k == -1)
            {
                return "";
            }
            else
            {
                // Takes the text between the last backslash and the last dot, e.g.
                // "D:\pdm\A101.dwg" gives k=6, i=11 and returns "A101"; if the last dot comes
                // before the last backslash the length is negative and Substring throws.
                string name = path.Substring(k + 1, (i - k - 1));
                return name;
            }
        }

        /// <summary>
        /// 判断图框是否在图纸内
        /// </summary>
        /// <param name="frameObjId"></param>
        public static void FrameIsRight(ObjectId frameObjId)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            Entity frameEnt = null;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // The third argument is openErased true, so an erased frame entity is still
                // opened.
                frameEnt = (Entity)trans.GetObject(frameObjId, OpenMode.ForRead, true);
                trans.Commit();
            }

            Extents3d frameExt = frameEnt.GeometricExtents;


        }
        /// <summary>
        /// 替换特殊字符为全角字符
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SpecialCharacterToSBC(string input)
        {
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // Only the printable ASCII range 33–126 is examined; everything else is left
                // unchanged.
                if (c[i] > 32 && c[i] < 127)
                {
                    char element = c[i];
                    switch (element)
                    {
                        case '/':
                        case '\\':
                        case '<':
                        case '>':
                        case '*':
                        case ':':
                        case '?':
                            // Shifts the seven listed characters into the fullwidth block, e.g.
                            // '/' (47) becomes 65295; these are characters Windows does not allow
                            // in file names, and every other character stays as it was.
                            c[i] = (char)(c[i] + 65248);
                            break;

                        default:
                            break;
                    }
                }
            }
            return new string(c);
        }
        /// <summary>
        /// 半角转全角
        /// </summary>
        /// <param name="input">任意字符串</param>
        /// <returns>全角字符串</returns> 
        /// <remarks>
        /// 全角空格为12288，半角空格为32 
        /// 其他字符半角(33-126)与全角(65281-65374)的对应关系是：均相差65248
        /// </remarks>
        public static string ToSBC(string input)
        {
            //半角转全角：
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // A half-width space has no +65248 partner, so it maps to the ideographic space
                // 12288 instead.
                if (c[i] == 32)
                {
                    c[i] = (char)12288;
                    continue;
                }
                // Every code below 127 is shifted by 65248, e.g. 'A' (65) becomes 65313; codes 127
                // and above pass through unchanged.
                if (c[i] < 127)
                {
                    c[i] = (char)(c[i] + 65248);
                }
            }
            return new string(c);
        }
        /// <summary>
        /// 全角转半角
        /// </summary>
        /// <param name="input">任意字符串</param>
        /// <returns>半角字符串</returns>
        /// <remarks>
        /// 全角空格为12288，半角空格为32 
        /// 其他字符半角(33-126)与全角(65281-65374)的对应关系是：均相差65248
        /// </remarks>
        public static string ToDBC(string input)
        {
            //全角转半角：
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // Inverse of ToSBC: 12288 becomes a normal space, and only 65281–65374 are shifted
                // back down, e.g. 65313 becomes 'A'.
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }

        /// <summary>
        /// 下载url中的文件到本地
        /// </summary>
        /// <param name="localFileName"></param>
        /// <param name="urlFileName"></param>
        /// <returns></returns>
        public static bool DownloadFile(string localFileName, string urlFileName)
        {
            bool Value = false;
            FileStream fs = null;
            try
            {
                // A 512-byte buffer is reused for every read, so the file is written in chunks of
                // at most 512 bytes.
                byte[] bLength = new byte[512];
                System.GC.Collect();
                net.HttpWebRequest myReq = (net.HttpWebRequest)net.WebRequest.Create(urlFileName);
                // This sets the process-wide connection limit per host, not just a limit for this
                // request.
                net.ServicePointManager.DefaultConnectionLimit = 50;
                Stream myStream = myReq.GetResponse().GetResponseStream();

                int lenth = 0;
                lenth = myStream.Read(bLength, 0, 512);

                // FileMode.Create creates or truncates the target, so a failure after this point
                // leaves a partial local file.
                fs = new FileStream(localFileName, FileMode.Create);
                // The loop ends when Read returns 0, which marks the end of the response stream.
                while (lenth > 0)
                {
                    fs.Write(bLength, 0, lenth);
                    lenth = myStream.Read(bLength, 0, 512);
                }
                fs.Close();
                myStream.Close();
                Value = true;
            }
            catch (Exception ex)
            {
                // Errors from creating the request, reading the response or writing the file all
                // end up here; the user sees two message boxes and the caller gets false.
                if (fs != null)
                {
                    fs.Close();
                }
                Value = false;
                MessageBox.Show(urlFileName);
                MessageBox.Show("下载Setup.inf失败！原因：" + ex.Message, "提示", MessageBoxButtons.OK);
            }
            return Value;
        }

        /// <summary>
        /// 从ObjectId获取LineTypeName
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetLineTypeName(ObjectId id, Database db = null)
        {
            string lineTypeName = string.Empty;
            // With no database given, the working database is used.
            if (db == null)
                db = HostApplicationServices.WorkingDatabase;

            using (db.TransactionManager.StartTransaction())
            {
                // ObjectId.GetObject needs an open transaction, which the surrounding using block
                // provides; an id that is not a linetype record gives back an empty string.
                LinetypeTableRecord lineType = id.GetObject(OpenMode.ForRead) as LinetypeTableRecord;
                if (lineType != null)
                {
                    lineTypeName = lineType.Name;
                }
            }
            return lineTypeName;
        }

        /// <summary>
        /// 添加RegApp到数据库
        /// </summary>
        /// <param name="regAppName"></param>
        public static void AddRegAppTableRecord(string regAppName)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            Transaction tr = doc.TransactionManager.StartTransaction();

            using (tr)
            {
                // The table is opened for read first and upgraded only when a record must be
                // added, so calling this with an already registered name changes nothing.
                RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead, false);
                if (!rat.Has(regAppName))
                {
                    rat.UpgradeOpen();
                    RegAppTableRecord ratr = new RegAppTableRecord();
                    ratr.Name = regAppName;
                    rat.Add(ratr);
                    // The new record has to be registered with the transaction, or it would not be
                    // managed and committed with it.
                    tr.AddNewlyCreatedDBObject(ratr, true);
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// 获取框选框
        /// </summary>
        /// <returns></returns>
        public static PromptSelectionResult GetSelectionResult()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptPointResult pPtRes1 = ed.GetPoint("\n选择图框范围第一点");
            // Returns null if the user cancels or mistypes either point, so callers must check for
            // null before reading the result.
            if (pPtRes1 == null || pPtRes1.Status != PromptStatus.OK)
                return null;

            Point3d ptFirst = pPtRes1.Value;
            pPtRes1 = ed.GetCorner("\n选择图框范围第二点", ptFirst);
            if (pPtRes1.Status != PromptStatus.OK)
                return null;

            Point3d ptSecond = pPtRes1.Value;
            // Both corners are shifted by +5 in X and Y before selecting, e.g. picks (0,0) and
            // (100,50) give the window (5,5)–(105,55).
            Point3d pt3 = new Point3d(ptFirst.X + 5, ptFirst.Y + 5, ptFirst.Z);
            Point3d pt4 = new Point3d(ptSecond.X + 5, ptSecond.Y + 5, ptSecond.Z);

            // Start with a crossing-window selection
            PromptSelectionResult psr = ed.SelectCrossingWindow(pt3, pt4, new SelectionFilter(new TypedValue[]{new TypedValue((int)DxfCode.Start,"INSERT")}));

            return psr;
        }

        /// <summary>
        /// Returns the pickfirst set, meaning the objects already selected before the command ran,
        /// without prompting the user.
        /// </summary>
        public static PromptSelectionResult GetSelectionedResult()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            PromptSelectionResult psr = ed.SelectImplied();
            return psr;
        }

        /// <summary>
        /// 从pdm获取专业名字
        /// </summary>
        /// <param name="xmlMajors">专业名字清单</param>
        /// <returns>得到专业清单返回True,未安装图层表返回false</returns>
        public static bool GetMajors(ref List<string> xmlMajors)
        {
            // The template path is joined with a '/' relative path and then converted to
            // backslashes.
            string xmlFile = (GlobalData.g_strDrawingTemplatePath + "local/layerconfig/layerTable.xml").Replace("/", "\\");
            if (!File.Exists(xmlFile))
                return false;

            XmlDocument xmlDct = new XmlDocument();
            // A malformed XML file throws from Load, because this method does not catch the
            // exception.
            xmlDct.Load(xmlFile);

            //得到所有隶专业的图层
            XmlNodeList layerTableNodes = xmlDct.GetElementsByTagName("LayerTable");
            // Each LayerTable element adds its Subject attribute, or "" when the attribute is
            // missing; the list is appended to, not cleared, and duplicates are kept.
            foreach (XmlNode node in layerTableNodes)
            {
                XmlElement element = node as XmlElement;
                string strMajor = element.GetAttribute("Subject");
                xmlMajors.Add(strMajor);
            }

            return true;
        }

        /// <summary>
        /// 从pdm获取某个专业所有的图层名称
        /// </summary>
        /// <param name="strMajor">专业名字</param>
        /// <param name="xmlLayerInfos">专业所有图层信息</param>
        public static bool GetMajorLayerNames(string strMajor, ref List<string> xmlLayerInfos)
        {
            string xmlFile = (GlobalData.g_strDrawingTemplatePath + "local/layerconfig/layerTable.xml").Replace("/", "\\"); 
            if (!File.Exists(xmlFile))
                return false;

            XmlDocument xmlDct = new XmlDocument();
            xmlDct.Load(xmlFile);

            //得到所有隶专业的图层
            XmlNodeList layerTableNodes = xmlDct.GetElementsByTagName("LayerTable");
            foreach (XmlNode node in layerTableNodes)
            {
                XmlElement element = node as XmlElement;
                string strTmpMajor = element.GetAttribute("Subject");
                // The Subject is matched with a culture-sensitive CompareTo; the method returns
                // true when the file exists, even if no subject matches.
                if (element.GetAttribute("Subject").CompareTo(strMajor) == 0)
                {
                    XmlNodeList rootChildNodes = node.ChildNodes;
                    foreach (XmlNode childNode in rootChildNodes)
                    {
                        element = childNode as XmlElement;
                        XmlNodeList layerNodes = childNode.ChildNodes;
                        // Layer entries are the grandchildren of a matching LayerTable element;
                        // each one is parsed through LayerInfo.Read, and only its layer name is
                        // kept.
                        foreach (XmlNode layerNode in layerNodes)
                        {
                            dbCommon.LayerInfo layerInfo = new LayerInfo();
                            layerInfo.Read(layerNode);
                            xmlLayerInfos.Add(layerInfo.strLayerName);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 实现Zoom Window缩放
        /// </summary>
        /// <param name="pMin"></param>
        /// <param name="pMax"></param>
        /// <param name="dFactor"></param>
        public static void Zoom(Point3d pMin, Point3d pMax, double dFactor)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            int nCurVport = System.Convert.ToInt32(Application.GetSystemVariable("CVPORT"));
            if (db.TileMode)
            {
                // Two origin points mean "zoom to extents": model extents in model space, paper
                // extents when CVPORT is 1 in a layout (the paper-space viewport itself), and
                // model extents inside a floating viewport.
                if (pMin.Equals(new Point3d()) && pMax.Equals(new Point3d()))
                {
                    pMin = db.Extmin;
                    pMax = db.Extmax;
                }
            }
            else
            {
                if (nCurVport == 1)
                {
                    if (pMin.Equals(new Point3d()) && pMax.Equals(new Point3d()))
                    {
                        pMin = db.Pextmin;
                        pMax = db.Pextmax;
                    }
                }
                else
                {
                    if (pMin.Equals(new Point3d()) && pMax.Equals(new Point3d()))
                    {
                        pMin = db.Extmin;
                        pMax = db.Extmax;
                    }
                }
            }
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                using (ViewTableRecord view = doc.Editor.GetCurrentView())
                {
                    Matrix3d matWCS2DCS;
                    // These three steps build the DCS-to-WCS transform from view direction, target
                    // and twist; it is inverted below so the extents can be measured in the view's
                    // own display plane.
                    matWCS2DCS = Matrix3d.PlaneToWorld(view.ViewDirection);
                    matWCS2DCS = Matrix3d.Displacement(view.Target - Point3d.Origin) * matWCS2DCS;
                    matWCS2DCS = Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection,
                    view.Target) * matWCS2DCS;

                    Extents3d ext;
                    // A temporary line between the two points is used only to get an axis-aligned
                    // Extents3d from them, whichever corner is the lower one.
                    using (Line line = new Line(pMin, pMax))
                    {
                        ext = line.GeometricExtents;
                    }

                    // Calculate the ratio between the width and height of the current view

                    double dViewRatio;
                    dViewRatio = (view.Width) / view.Height;
                    matWCS2DCS = matWCS2DCS.Inverse();
                    ext.TransformBy(matWCS2DCS);
                    double width = (ext.MaxPoint.X - ext.MinPoint.X);
                    double height = (ext.MaxPoint.Y - ext.MinPoint.Y);
                    Point2d center = new Point2d((ext.MaxPoint.X + ext.MinPoint.X) * 0.5,
                    (ext.MaxPoint.Y + ext.MinPoint.Y) * 0.5);
                    // Makes the height large enough to fit the width at the current view aspect,
                    // e.g. ratio 2 with extents 300×100 gives height 150, and a factor of 1 then
                    // sets the view to 300×150.
                    if (width > (height * dViewRatio)) height = width / dViewRatio;
                    // A factor of 0 only recentres the view and keeps its current size.
                    if (dFactor != 0)
                    {
                        view.Height = height * dFactor;
                        view.Width = width * dFactor;
                    }
                    view.CenterPoint = center;
                    doc.Editor.SetCurrentView(view);
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 删除部分字符之间的字符
        /// </summary>
        /// <param name="oriString">原始字符</param>
        /// <param name="strMarkOne">前缀</param>
        /// <param name="strMarkTwo">后缀</param>
        /// <returns></returns>
        public static bool RemovePartBetweenFindRight(ref string oriString, string strMarkOne, string strMarkTwo)
        {
            try
            {
                if (string.IsNullOrEmpty(oriString))
                {
                    throw new Exception("输入的字符为空！");
                }
                string strReplace = string.Empty;
                // The last occurrences of both markers are used, and the inner text starts one
                // character after where the last strMarkOne begins; e.g. "abc(12)" with "(" and
                // ")" gives "12", and "(12)" is then removed.
                int idx_second = oriString.LastIndexOf(strMarkTwo);
                int idx_first = oriString.LastIndexOf(strMarkOne);
                if (idx_second != -1 && idx_first != -1)
                {
                    // If strMarkTwo comes before strMarkOne the length is negative and Substring
                    // throws; the catch below turns this into a message box and false.
                    strReplace = oriString.Substring(idx_first + 1, idx_second - idx_first - 1);
                    if (!string.IsNullOrEmpty(strReplace))
                    {
                        strReplace = strMarkOne + strReplace + strMarkTwo;
                        //替换字符
                        oriString = oriString.Replace(strReplace, string.Empty);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("字符处理错误：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// 遍历节点树
        /// </summary>
        /// <param name="curNdoe"></param>
        /// <param name="childNodes"></param>
        public static void TransTreeNode(TreeNode curNdoe, ref List<TreeNode> childNodes)
        {
            // Pre-order depth-first walk that appends all descendants but not curNdoe itself, e.g.
            // root with A (child A1) and B gives A, A1, B.
            foreach (TreeNode next in curNdoe.Nodes)
            {
                childNodes.Add(next);
                ToolFun.TransTreeNode(next, ref childNodes);
            }
        }

        /// <summary>
        /// 获取本地ip地址
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIP()
        {
            try
            {
                string HostName = net.Dns.GetHostName();
                net.IPHostEntry Address = net.Dns.GetHostEntry(HostName);
                // Returns the first IPv4 address in resolution order, or "" when the host has
                // none.
                for (int AddressIndex = 0; AddressIndex < Address.AddressList.Length; AddressIndex++)
                {
                    if (Address.AddressList[AddressIndex].AddressFamily == net.Sockets.AddressFamily.InterNetwork)
                    {
                        string temp = "";
                        temp = Address.AddressList[AddressIndex].ToString();
                        return (Address.AddressList[AddressIndex].ToString());
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // On failure the exception message is returned in place of an address, so the
                // result is not always an IP string.
                return ex.Message;
            }
        }
    }

    /// <summary>
    /// Plain data holder for the result of processing one file: the path on success, or an error
    /// flag with its message.
    /// </summary>
    public class FileManageInfo
    {
        /// <summary>
        /// 插入成功文件的路径
        /// </summary>
        public string FilePath = null;
        /// <summary>
        /// 异常信息标识
        /// </summary>
        public bool IsException = false;
        /// <summary>
        /// 异常文件的异常错误信息
        /// </summary>
        public string ExceptionMsg = null;
    }
}
