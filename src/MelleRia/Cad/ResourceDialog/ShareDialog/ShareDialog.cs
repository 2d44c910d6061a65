// BatchCreateMaterialCatalogManage.cs imports this namespace.
namespace MelleRia.Cad.ResourceDialog.ShareDialog
{
}
