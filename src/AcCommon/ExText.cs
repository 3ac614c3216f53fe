// The program's files import this namespace (using Lorvolin.Bus.AdminConsole.AcCommon.ExText;) but use
// none of its types; the declaration makes the import resolve.
namespace Lorvolin.Bus.AdminConsole.AcCommon.ExText
{
}
