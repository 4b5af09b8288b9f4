// Imported by two cannon scripts that use nothing from it.
namespace HSExtensions
{
}
