// Stands in for plyCommon: the game only imports the namespace.
namespace plyCommon { }
