// Stand-in for Java.Interop's JniPeerMembers: the Java members of one bound class.
using System;

namespace Java.Interop
{
	public class JniPeerMembers
	{
		public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerType = new JniType(jniPeerTypeName);
			ManagedPeerType = managedPeerType;
			var javaClass = JavaClass.Find(jniPeerTypeName);
			InstanceMethods = new JniInstanceMethods();
			StaticFields = new JniStaticFields(javaClass);
			StaticMethods = new JniStaticMethods(javaClass);
		}

		public JniInstanceMethods InstanceMethods { get; private set; }

		public JniType JniPeerType { get; private set; }

		public Type ManagedPeerType { get; private set; }

		public JniStaticFields StaticFields { get; private set; }

		public JniStaticMethods StaticMethods { get; private set; }
	}
}
