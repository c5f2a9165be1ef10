// Пространства имён, которые называют директивы using модуля, но чьи типы модуль не использует.
namespace ZALTETRA.Configurator { }
namespace ZALTETRA.Communications { }
namespace ZALTETRA.CommDevice { }
namespace ZALTETRA.Calendar { }
namespace ZALTETRA.Colncts { }
namespace ZALTETRA.Device { }
namespace ZALTETRA.Host { }
namespace ZALTETRA.Protocol.CE303 { }
namespace ZALTETRA.Prot.DLMS { }
namespace ce308.MeteringDevice.Config { }
namespace Utils { }
