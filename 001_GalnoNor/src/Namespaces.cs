// Namespaces that the code imports without using any type from them; an empty declaration is
// enough for the using directives.
namespace GalnoNor.ViewModels { }
namespace GalnoNor.Service { }
namespace GalnoNor.Interfaces { }
namespace GalnoNor.Localization { }
namespace GalnoNor.Api { }
namespace GalnoNor.Base { }
namespace GalnoNor.Modules { }
namespace GalnoNor.Core.Methods { }
namespace GalnoNor.Controls { }
namespace GalnoNor.ViewControllers { }
namespace GalnoNor.NewControls.Controls { }
namespace GalnoNor.Views.Pages.SpecificObjects.SpecificPages { }
