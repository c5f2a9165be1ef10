// Пространства имён, которые называют директивы using программы и модуля, но чьи типы они не используют.
namespace audit { }
namespace eLib { }
namespace Library { }
namespace main { }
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
