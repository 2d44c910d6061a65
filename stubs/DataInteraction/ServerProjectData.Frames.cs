// Stand-in for the collaboration platform server (MelleRia.Cad.DataInteraction.ServerProjectData), the
// shared resources: frame types (frametypes/), frames (frames/, FrameTypeID), backstage templates
// (templates/) and plot records (plots/); their files are in the store's file store (see Store.cs).
using System.Collections.Generic;
using System.Linq;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.DataInteraction
{
    public static partial class ServerProjectData
    {
        public static List<FrameManageTypeInfoDTO> GetFrameManageTypeInfos()
        {
            return Store.All<FrameManageTypeInfoDTO>("frametypes");
        }

        public static FrameManageTypeInfoDTO AddFrameManageTypeInfo(FrameManageTypeInfoDTO dto)
        {
            if (dto == null) return null;
            dto.ID = Store.NewId();
            return Store.Put("frametypes", dto.ID, dto);
        }

        public static FrameManageTypeInfoDTO UpdateFrameManageTypeInfo(FrameManageTypeInfoDTO dto)
        {
            if (dto == null || Store.Get<FrameManageTypeInfoDTO>("frametypes", dto.ID) == null) return null;
            return Store.Put("frametypes", dto.ID, dto);
        }

        /// <summary>Deletes the frame type and its frames.</summary>
        public static bool DelFrameManageTypeInfo(string id)
        {
            foreach (var f in GetFrameManageInfos(id)) Store.Delete("frames", f.ID);
            return Store.Delete("frametypes", id);
        }

        public static List<FrameManageInfoDTO> GetFrameManageInfos(string typeID)
        {
            return Store.All<FrameManageInfoDTO>("frames").Where(f => f.FrameTypeID == typeID).ToList();
        }

        public static FrameManageInfoDTO AddFrameManageInfo(string typeID, FrameManageInfoDTO dto)
        {
            var type = Store.Get<FrameManageTypeInfoDTO>("frametypes", typeID);
            if (type == null || dto == null) return null;
            dto.ID = Store.NewId();
            dto.FrameTypeID = typeID;
            dto.FrameType = type.FrameTypeName;
            return Store.Put("frames", dto.ID, dto);
        }

        public static bool DelFrameManageInfo(string id)
        {
            return Store.Delete("frames", id);
        }

        /// <summary>Saves the template: a new one (new id) when it has no id yet, else its new state.</summary>
        public static BackstageTemplateDTO AddBackstageTemplate(BackstageTemplateDTO dto)
        {
            if (dto == null) return null;
            if (string.IsNullOrEmpty(dto.ID)) dto.ID = Store.NewId();
            return Store.Put("templates", dto.ID, dto);
        }

        public static bool DelBackstageTemplate(string id)
        {
            return Store.Delete("templates", id);
        }

        public static List<BackstageTemplateDTO> GetBackstageTemplates()
        {
            return Store.All<BackstageTemplateDTO>("templates");
        }

        /// <summary>plots/: the plot record, owned by the current user.</summary>
        public static bool AddPlotInfo(PlotInfoDTO dto)
        {
            if (dto == null) return false;
            dto.ID = Store.NewId();
            Store.Put("plots", dto.ID, new Owned<PlotInfoDTO> { OwnerID = CurUserID, Item = dto });
            return true;
        }

        /// <summary>The current user's plot records.</summary>
        public static List<PlotInfoDTO> GetPlotInfoList()
        {
            return Store.All<Owned<PlotInfoDTO>>("plots").Where(o => o.OwnerID == CurUserID).Select(o => o.Item).ToList();
        }
    }
}
