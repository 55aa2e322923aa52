namespace Godot.Implements;

// The nodes through which Godot.Utils.GD.Implements hands the engine's virtual methods to F# functions.
public partial class Implement_Process : Node { }
public partial class Implement_PhysicsProcess : Node { }
public partial class Implement_Notification : Node { }
public partial class Implement_Input : Node { }
public partial class Implement_UnhandledInput : Node { }
public partial class Implement_UnhandledKeyInput : Node { }
public partial class Implement_Ready : Node { }
