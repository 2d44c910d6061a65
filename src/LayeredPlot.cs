/*
 * Reads plot subject names from an XML file and switches layer visibility in a database for
 * layered printing. read collects the Subject attributes into PrintLogo. GetAllPrintInfo records
 * each layer whose name contains any of the given strings, along with whether it was off.
 * SetAllPrintInfo then turns one named layer off and sets the recorded layers that are currently
 * off according to IsPlot. m_pDb must be assigned before either layer method is called, and
 * SetAllPrintInfo acts only on layers recorded by an earlier GetAllPrintInfo.
 */
using System.IO;
using System.Xml;
using ZwSoft.ZwCAD.DatabaseServices;
using System.Collections.Generic;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.PlugIn
{
    public class LayeredPlot
    {
        /// <summary>
        /// The database whose layer table both layer methods read and change. This class never
        /// assigns it.
        /// </summary>
        public Database m_pDb;
        //配置中的打印标识
        public List<string> PrintLogo = new List<string>();
        //打印的图层名称
        public List<LayerInfo> ListLayer = new List<LayerInfo>();
        /// <summary>
        /// A missing file returns silently and leaves PrintLogo unchanged. Each call appends, so
        /// reading the same file twice yields duplicate subjects.
        /// </summary>
        public void read(string PrintLogoPath)
        {
            if (!File.Exists(PrintLogoPath))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched while it
            // loads.
            doc.XmlResolver = null;
            doc.Load(PrintLogoPath);
            XmlNodeList nodeList = doc.GetElementsByTagName("LayeredPlot");
            //遍历所有的节点
            foreach (XmlNode node in nodeList)
            {
                XmlElement ele = node as XmlElement;
                string Subject = ele.GetAttribute("Subject");
                PrintLogo.Add(Subject);
            }
        }

        /// <summary>
        /// A layer is recorded when its name contains any entry of PrintName as a case-sensitive
        /// substring, e.g. "AB" matches layer "XAB1". The break limits each layer to one record per
        /// call, but records accumulate in ListLayer across calls.
        /// </summary>
        public List<LayerInfo> GetAllPrintInfo(List<string> PrintName)
        {
            using (Transaction trans = m_pDb.TransactionManager.StartTransaction())
            {
                LayerTable layerTable = trans.GetObject(m_pDb.LayerTableId, OpenMode.ForRead) as LayerTable;

                foreach (ObjectId layerId in layerTable)
                {
                    LayerTableRecord layerTableRcd = trans.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
                    foreach (string i in PrintName)
                    {
                        if (layerTableRcd.Name.IndexOf(i) == -1)
                        {
                            continue;
                        }
                        else
                        {
                            LayerInfo Linfo = new LayerInfo();
                            Linfo.strLayerName = layerTableRcd.Name;
                            Linfo.IsOff = layerTableRcd.IsOff;
                            ListLayer.Add(Linfo);
                            break;
                        }
                    }
                }

                trans.Commit();
            }
            return ListLayer;
        }

        public void SetAllPrintInfo(string PlotName,bool IsPlot)
        {
            using (Transaction trans = m_pDb.TransactionManager.StartTransaction())
            {
                LayerTable layerTable = trans.GetObject(m_pDb.LayerTableId, OpenMode.ForRead) as LayerTable;

                foreach (ObjectId layerId in layerTable)
                {
                    LayerTableRecord layerTableRcd = trans.GetObject(layerId, OpenMode.ForRead) as LayerTableRecord;
                    // Every layer is upgraded to write mode, including layers that end up
                    // unchanged.
                    layerTableRcd.UpgradeOpen();
                    // The layer named PlotName, compared case-insensitively, is always turned off.
                    if (string.Compare(layerTableRcd.Name ,PlotName,true) == 0) 
                    {
                        layerTableRcd.IsOff = true;
                    }
                    else
                    {
                        // Layers that are currently on are left as they are. Recorded layers that
                        // are off get IsOff = IsPlot, so false turns them on and true keeps them
                        // off.
                        if (layerTableRcd.IsOff == false)
                        {
                            continue;
                        }
                        else 
                        {
                            foreach (LayerInfo i in ListLayer)
                            {
                                if (string.Compare(layerTableRcd.Name, i.strLayerName, true) != 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    layerTableRcd.IsOff = IsPlot;
                                    break;
                                }
                            }

                        }

                        
                    }
                        
                }
                trans.Commit();
            }

            
        }
    }
}
