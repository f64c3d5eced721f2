// Namespaces that the pages import but that hold no type of their own.
namespace GalnoNor.Views.Controls.Grids { }
namespace GalnoNor.Views.Controls.Layouts { }
namespace GalnoNor.Views.Controls.ListViews { }
namespace GalnoNor.Views.Controls.Scrollviews { }
namespace GalnoNor.Views.Controls.Searchbars { }
namespace GalnoNor.Views.Controls.Containers { }
namespace GalnoNor.Views.Controls.Others { }
namespace GalnoNor.Views.Controls.BoxViews { }
