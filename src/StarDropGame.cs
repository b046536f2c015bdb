// Chap_6/7/8 name this namespace and use nothing from it.
namespace StarDropGame { internal class StarDrop { } }
