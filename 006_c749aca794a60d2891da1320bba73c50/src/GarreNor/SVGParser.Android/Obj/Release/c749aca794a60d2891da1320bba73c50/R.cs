using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Caverock.Androidsvg
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R']"
	[global::Android.Runtime.RegisterAttribute ("com/caverock/androidsvg/R", DoNotGenerateAcw=true)]
	public sealed class R : global::Java.Lang.Object {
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

		internal R (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/caverock/androidsvg/R", typeof (R));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R']/constructor[@name='R' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe R () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
		// Metadata.xml XPath class reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.attr']"
		[global::Android.Runtime.RegisterAttribute ("com/caverock/androidsvg/R$attr", DoNotGenerateAcw=true)]
		public sealed class Attr : global::Java.Lang.Object {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.attr']/field[@name='css']"
			[Register ("css")]
			public static int Css {
				get {
					return _members.StaticFields.GetInt32Value ("css.I");
				}
				set {
					_members.StaticFields.SetValue ("css.I", value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.attr']/field[@name='svg']"
			[Register ("svg")]
			public static int Svg {
				get {
					return _members.StaticFields.GetInt32Value ("svg.I");
				}
				set {
					_members.StaticFields.SetValue ("svg.I", value);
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

			internal Attr (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/caverock/androidsvg/R$attr", typeof (global::Com.Caverock.Androidsvg.R.Attr));
			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.attr']/constructor[@name='R_attr' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe Attr () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				if (Handle != IntPtr.Zero)
					return;

				var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			}

		}
		// Metadata.xml XPath class reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.styleable']"
		[global::Android.Runtime.RegisterAttribute ("com/caverock/androidsvg/R$styleable", DoNotGenerateAcw=true)]
		public sealed class Styleable : global::Java.Lang.Object {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.styleable']/field[@name='SVGImageView']"
			[Register ("SVGImageView")]
			public static IList<int> SVGImageView {
				get {
					const string __id = "SVGImageView.[I";
					var __v = _members.StaticFields.GetObjectValue (__id);
					return JavaArray<int>.FromJniHandle (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
					const string __id = "SVGImageView.[I";
					try {
						_members.StaticFields.SetValue (__id, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.styleable']/field[@name='SVGImageView_css']"
			[Register ("SVGImageView_css")]
			public static int SVGImageViewCss {
				get {
					return _members.StaticFields.GetInt32Value ("SVGImageView_css.I");
				}
				set {
					_members.StaticFields.SetValue ("SVGImageView_css.I", value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.styleable']/field[@name='SVGImageView_svg']"
			[Register ("SVGImageView_svg")]
			public static int SVGImageViewSvg {
				get {
					return _members.StaticFields.GetInt32Value ("SVGImageView_svg.I");
				}
				set {
					_members.StaticFields.SetValue ("SVGImageView_svg.I", value);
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

			internal Styleable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/caverock/androidsvg/R$styleable", typeof (global::Com.Caverock.Androidsvg.R.Styleable));
			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.caverock.androidsvg']/class[@name='R.styleable']/constructor[@name='R_styleable' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe Styleable () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				if (Handle != IntPtr.Zero)
					return;

				var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			}

		}
	}
}
