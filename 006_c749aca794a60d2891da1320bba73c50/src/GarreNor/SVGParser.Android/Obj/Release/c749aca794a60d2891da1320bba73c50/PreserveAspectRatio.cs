using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caverock.Androidsvg
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']"
	[global::Android.Runtime.RegisterAttribute ("com/caverock/androidsvg/PreserveAspectRatio", DoNotGenerateAcw=true)]
	public class PreserveAspectRatio : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='BOTTOM']"
		[Register ("BOTTOM")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio Bottom {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("BOTTOM.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='END']"
		[Register ("END")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio End {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("END.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='FULLSCREEN']"
		[Register ("FULLSCREEN")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio Fullscreen {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("FULLSCREEN.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='FULLSCREEN_START']"
		[Register ("FULLSCREEN_START")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio FullscreenStart {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("FULLSCREEN_START.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='LETTERBOX']"
		[Register ("LETTERBOX")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio Letterbox {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("LETTERBOX.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='START']"
		[Register ("START")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio Start {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("START.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='STRETCH']"
		[Register ("STRETCH")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio Stretch {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("STRETCH.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='TOP']"
		[Register ("TOP")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio Top {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("TOP.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/field[@name='UNSCALED']"
		[Register ("UNSCALED")]
		public static global::Com.Caverock.Androidsvg.PreserveAspectRatio Unscaled {
			get {
				global::Com.Caverock.Androidsvg.PreserveAspectRatio __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (_members.StaticFields.GetObjectValue ("UNSCALED.Lcom/caverock/androidsvg/PreserveAspectRatio;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		protected PreserveAspectRatio (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		static Delegate cb_getAlignment;
		static Delegate cb_getScale;
		static Delegate GetGetAlignmentHandler ()
		{
			if (cb_getAlignment == null)
				cb_getAlignment = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAlignment);
			return cb_getAlignment;
		}

		static IntPtr n_GetAlignment (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Caverock.Androidsvg.PreserveAspectRatio __this = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetAlignment ());
		}

		static Delegate GetGetScaleHandler ()
		{
			if (cb_getScale == null)
				cb_getScale = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetScale);
			return cb_getScale;
		}

		static IntPtr n_GetScale (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Caverock.Androidsvg.PreserveAspectRatio __this = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetScale ());
		}

		internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/caverock/androidsvg/PreserveAspectRatio", typeof (global::Com.Caverock.Androidsvg.PreserveAspectRatio));
		// Metadata.xml XPath method reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/method[@name='getAlignment' and count(parameter)=0]"
		[Register ("getAlignment", "()Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;", "GetGetAlignmentHandler")]
		public virtual unsafe global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment GetAlignment ()
		{
			const string __id = "getAlignment.()Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;";
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/method[@name='getScale' and count(parameter)=0]"
		[Register ("getScale", "()Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;", "GetGetScaleHandler")]
		public virtual unsafe global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale GetScale ()
		{
			const string __id = "getScale.()Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;";
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio']/method[@name='of' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("of", "(Ljava/lang/String;)Lcom/caverock/androidsvg/PreserveAspectRatio;", "")]
		public static unsafe global::Com.Caverock.Androidsvg.PreserveAspectRatio Of (string value)
		{
			IntPtr native_value = JNIEnv.NewString (value);
			const string __id = "of.(Ljava/lang/String;)Lcom/caverock/androidsvg/PreserveAspectRatio;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_value);
			}
		}
		// Metadata.xml XPath class reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']"
		[global::Android.Runtime.RegisterAttribute ("com/caverock/androidsvg/PreserveAspectRatio$Alignment", DoNotGenerateAcw=true)]
		public sealed class Alignment : global::Java.Lang.Enum {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='none']"
			[Register ("none")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment None {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("none.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMaxYMax']"
			[Register ("xMaxYMax")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMaxYMax {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMaxYMax.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMaxYMid']"
			[Register ("xMaxYMid")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMaxYMid {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMaxYMid.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMaxYMin']"
			[Register ("xMaxYMin")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMaxYMin {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMaxYMin.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMidYMax']"
			[Register ("xMidYMax")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMidYMax {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMidYMax.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMidYMid']"
			[Register ("xMidYMid")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMidYMid {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMidYMid.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMidYMin']"
			[Register ("xMidYMin")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMidYMin {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMidYMin.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMinYMax']"
			[Register ("xMinYMax")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMinYMax {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMinYMax.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMinYMid']"
			[Register ("xMinYMid")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMinYMid {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMinYMid.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/field[@name='xMinYMin']"
			[Register ("xMinYMin")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment XMinYMin {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (_members.StaticFields.GetObjectValue ("xMinYMin.Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}

			protected override IntPtr ThresholdClass {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected override global::System.Type ThresholdType {
				get {
					return _members.ManagedPeerType;
				}
			}

			internal Alignment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/caverock/androidsvg/PreserveAspectRatio$Alignment", typeof (global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment));
			// Metadata.xml XPath method reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;", "")]
			public static unsafe global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment ValueOf (string name)
			{
				IntPtr native_name = JNIEnv.NewString (name);
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Alignment']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;", "")]
			public static unsafe global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment[] Values ()
			{
				const string __id = "values.()[Lcom/caverock/androidsvg/PreserveAspectRatio$Alignment;";
				try {
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					return (global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Caverock.Androidsvg.PreserveAspectRatio.Alignment));
				} finally {
				}
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Scale']"
		[global::Android.Runtime.RegisterAttribute ("com/caverock/androidsvg/PreserveAspectRatio$Scale", DoNotGenerateAcw=true)]
		public sealed class Scale : global::Java.Lang.Enum {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Scale']/field[@name='meet']"
			[Register ("meet")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale Meet {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale> (_members.StaticFields.GetObjectValue ("meet.Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Scale']/field[@name='slice']"
			[Register ("slice")]
			public static global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale Slice {
				get {
					global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale __ret = global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale> (_members.StaticFields.GetObjectValue ("slice.Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}

			protected override IntPtr ThresholdClass {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected override global::System.Type ThresholdType {
				get {
					return _members.ManagedPeerType;
				}
			}

			internal Scale (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/caverock/androidsvg/PreserveAspectRatio$Scale", typeof (global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale));
			// Metadata.xml XPath method reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Scale']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;", "")]
			public static unsafe global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale ValueOf (string name)
			{
				IntPtr native_name = JNIEnv.NewString (name);
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='PreserveAspectRatio.Scale']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;", "")]
			public static unsafe global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale[] Values ()
			{
				const string __id = "values.()[Lcom/caverock/androidsvg/PreserveAspectRatio$Scale;";
				try {
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					return (global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Caverock.Androidsvg.PreserveAspectRatio.Scale));
				} finally {
				}
			}

		}
	}
}
