// Imported by some controls; nothing of its own is left in it.
namespace Player.classes
{
}
