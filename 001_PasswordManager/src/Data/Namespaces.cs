// Namespaces that some files import; nothing of their own is left in them.
namespace PasswordManager.DataConvert
{
}

namespace PasswordManager.Windows.RecordWindows
{
}
