// Namespaces of the plug-in that files import but take nothing from.
namespace MelleRia.Cad.PlugIn.Service { }
