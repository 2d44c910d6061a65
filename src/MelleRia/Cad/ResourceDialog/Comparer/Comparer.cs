// FunctionLogic.MenuState.cs imports this namespace; the dialogs it opens live in MelleRia.Cad.ResourceDialog.
namespace MelleRia.Cad.ResourceDialog.Comparer
{
}
