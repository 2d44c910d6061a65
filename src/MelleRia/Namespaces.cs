// Namespaces of the maker's other libraries that files import but take nothing from.
namespace MelleRia.ExchangeDataCad { }
namespace MelleRia.Cad.LocalData { }
namespace CoResources { }
namespace CADSystemParaInfo { }
namespace BaseDataCache { }
