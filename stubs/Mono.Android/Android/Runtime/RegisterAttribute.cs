// Stand-in for Mono.Android's Android.Runtime.RegisterAttribute: records the Java name of a bound member.
using System;

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public RegisterAttribute(string name, string signature, string connector)
			: this(name)
		{
			Signature = signature;
			Connector = connector;
		}

		public string Connector { get; set; }

		public bool DoNotGenerateAcw { get; set; }

		public string Name { get; private set; }

		public string Signature { get; set; }
	}
}
