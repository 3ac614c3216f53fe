// The program's files import this namespace (using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;) but use
// none of its types; the declaration makes the import resolve.
namespace Lorvolin.Bus.AdminConsole.AcApplicationCtrl
{
}
