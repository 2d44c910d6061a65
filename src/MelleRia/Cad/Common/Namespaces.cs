// Namespaces of the CAD base library that files import but take nothing from.
namespace MelleRia.Cad.Common.DAO { }
