// Replaces StrangeIoC (global attributes): Inject, PostConstruct, Deconstruct, Construct.
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public class Inject : Attribute
{
	/// <summary>
	/// No name argument here, unlike StrangeIoC's [Inject(name)].
	/// </summary>
	public Inject() { }
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute { }

[AttributeUsage(AttributeTargets.Method)]
public class Deconstruct : Attribute { }

[AttributeUsage(AttributeTargets.Constructor)]
public class Construct : Attribute { }
