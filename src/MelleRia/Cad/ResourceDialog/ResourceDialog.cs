namespace MelleRia.Cad.ResourceDialog
{
}
