// Stands in for HOTween (Holoville.HOTween): the game only imports the namespace.
namespace Holoville.HOTween { }
