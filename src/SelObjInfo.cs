/*
 * Holds one selected object's id and type with its current and new major, rule and layer names,
 * plus whether its setting is per object or taken from the layer.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Threading.Tasks;
using ZwSoft.ZwCAD.DatabaseServices;
using MelleRia.Cad.Common;
namespace MelleRia.Cad.PlugIn
{
    public class SelObjInfo
    {
        public ObjectId Id;
        public string strType;//类型
        public bool isLayerBy;//是否是单个对象的定制，还是图层ByLayer
        public string strMajor;//专业
        public string strRule;//规则
        public string strLayer;//旧图层名称
        public string strNewMajor;//新的专业
        public string strNewRule;//新的规则
        public string strNewLayer;//新的图层名称
    }   
    
}
