/*
 * Declares an empty class with no members, so it adds no behaviour.
 */
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Information;
using ZALTETRA.Configurator;
using ZALTETRA.Communications;
using ZALTETRA.CommDevice;
using v1;

namespace v1
{
	class StateItemsV0
	{
	}
}
