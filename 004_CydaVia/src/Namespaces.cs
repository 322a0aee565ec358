// Namespaces of the library that files import (using directives) but that hold no type in this snapshot.
namespace CydaVia.Util.URL { }
namespace CydaVia.Api.Repair { }
namespace CydaVia.Utils.Login { }
namespace CydaVia.Contexts { }
namespace CydaVia.Services.Storages { }
namespace CydaVia.Api.Registration { }
