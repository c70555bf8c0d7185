// Stand-in for SimpleJSON: Boy.cs names the namespace and calls nothing of it.
namespace SimpleJSON { }
