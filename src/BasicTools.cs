// Imported by WebBeingEnchanted; it holds no types of its own.
namespace BasicTools { }
