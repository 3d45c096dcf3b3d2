// The namespaces the scripts name in their using lines; nothing else is declared in them.
namespace YAZP.LevelSystem { }
