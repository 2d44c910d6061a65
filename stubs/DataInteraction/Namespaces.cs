// Stand-in for the collaboration platform server: namespaces of its client library that files import
// but take nothing from.
namespace MelleRia.Cad.DataInteraction.Entity { }
namespace MelleRia.Cad.DataInteraction.Material { }
namespace MelleRia.Cad.DataInteraction.Method { }
