// Stands in for Boomlagoon.JSON (the app only imports the namespace).
namespace Boomlagoon.JSON
{
	class Placeholder {}
}
