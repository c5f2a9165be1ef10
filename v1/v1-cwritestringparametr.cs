/*
 * Declares an empty class with no members, so it adds no behaviour.
 */
using ZALTETRA;
using ZALTETRA.Config;
using v1;

namespace v1
{
	class CWriteStringParametr
	{
	}
}
