using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;

namespace v1
{
	class DatePerecl
	{
	}
}
