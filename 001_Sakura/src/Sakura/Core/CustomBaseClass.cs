/*
 * Empty base class, used here as the parent of CollapsableListItem.
 */
namespace Sakura.Core
{
	public class CustomBaseClass
    {

    }
}
