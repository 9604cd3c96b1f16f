/*
 * Bridges native blocks and managed Action delegates for four one-argument callback shapes:
 * OpenProjectIntentResponse, INStringResolutionResult, ShowProjectStatusIntentResponse and
 * INBooleanResolutionResult. Each shape has three parts. A D delegate fixes the native calling
 * signature. An SD class receives native calls into a block built from a managed Action. An NID
 * class wraps a block passed in from native code so managed code can call it as an Action. The
 * protocol interfaces name the NID types as block proxies for their completion parameters, so a
 * handler's completion call travels through NID.Invoke back to native code.
 */
using System;
using System.Runtime.InteropServices;
using Foundation;
using ObjCRuntime;

#nullable enable

namespace ObjCRuntime {
	
	[BindingImpl (BindingImplOptions.Optimizable | BindingImplOptions.GeneratedCode)]
	static partial class Trampolines {
		/// <summary>
		/// Native signature of the block's function: the block pointer comes first, then the handle
		/// of the single object argument. UserDelegateType links it to the managed Action it stands
		/// in for. The HandleOpenProject and ConfirmOpenProject completions use this shape.
		/// </summary>
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		[UserDelegateType (typeof (global::System.Action<global::GalraNo.OpenProjectIntentResponse>))]
		internal delegate void DActionArity1V0 (IntPtr block, NativeHandle obj);
		
		internal static partial class SDActionArity1V0 {
			/// <summary>
			/// UnmanagedCallersOnly lets native code call this directly through a function pointer,
			/// and ordinary managed code cannot call it.
			/// </summary>
			[UnmanagedCallersOnly]
			[Preserve (Conditional = true)]
			internal static void Invoke (IntPtr block, NativeHandle obj)
			{
				// Recovers the managed Action that was stored in the block when it was built. When
				// none is found, the native call returns without doing anything.
				var del = BlockLiteral.GetTarget<global::System.Action<global::GalraNo.OpenProjectIntentResponse>> (block);
				if (del is not null)
					del (Runtime.GetNSObject<global::GalraNo.OpenProjectIntentResponse> (obj)!);
			}
			
			/// <summary>
			/// A null callback yields a default, empty BlockLiteral, so native code receives no
			/// block at all rather than one around a null delegate.
			/// </summary>
			internal static BlockLiteral CreateNullableBlock (global::System.Action<global::GalraNo.OpenProjectIntentResponse>? callback)
			{
				if (callback is null)
					return default;
				return CreateBlock (callback);
			}
		}
		
		/// <summary>
		/// Wraps a block that native code owns. TrampolineBlockBase keeps the block pointer as
		/// BlockPointer for later calls.
		/// </summary>
		internal sealed unsafe class NIDActionArity1V0 : TrampolineBlockBase {
			/// <summary>
			/// The block's native function, read once in the constructor and reused on every call.
			/// </summary>
			DActionArity1V0 invoker;
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			public NIDActionArity1V0 (BlockLiteral *block) : base (block)
			{
				// Reads the function pointer stored in the block and exposes it as a
				// DActionArity1V0.
				invoker = block->GetDelegateForBlock<DActionArity1V0> ();
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			[Preserve (Conditional = true)]
			public static unsafe global::System.Action<global::GalraNo.OpenProjectIntentResponse>? Create (IntPtr block)
			{
				// A zero pointer means native code passed no completion block, so the managed side
				// receives null and must check it before calling.
				if (block == IntPtr.Zero)
					return null;
				// If this block was built from a managed Action, that same delegate comes back,
				// which avoids wrapping a managed call in a native block and then in another
				// managed wrapper. Otherwise a new wrapper is built around the native block.
				return TrampolineBlockBase.GetExistingManagedDelegate (block) as global::System.Action<global::GalraNo.OpenProjectIntentResponse>
					?? new global::System.Action<global::GalraNo.OpenProjectIntentResponse> (new NIDActionArity1V0 ((BlockLiteral *) block).Invoke);
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			void Invoke (global::GalraNo.OpenProjectIntentResponse obj)
			{
				// Native code receives only the object's handle, passed together with the block
				// pointer as the block function's first argument.
				var nsb0_obj = obj.GetHandle ();
				invoker (BlockPointer, nsb0_obj);
			}
		}
		/// <summary>
		/// Same pattern for INStringResolutionResult, used by both ResolveProjectName methods.
		/// </summary>
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		[UserDelegateType (typeof (global::System.Action<global::Intents.INStringResolutionResult>))]
		internal delegate void DActionArity1V1 (IntPtr block, NativeHandle obj);
		
		internal static partial class SDActionArity1V1 {
			[UnmanagedCallersOnly]
			[Preserve (Conditional = true)]
			internal static void Invoke (IntPtr block, NativeHandle obj)
			{
				// Recovers the stored Action, or skips the call when the block has none.
				var del = BlockLiteral.GetTarget<global::System.Action<global::Intents.INStringResolutionResult>> (block);
				if (del is not null)
					del (Runtime.GetNSObject<global::Intents.INStringResolutionResult> (obj)!);
			}
			
			internal static BlockLiteral CreateNullableBlock (global::System.Action<global::Intents.INStringResolutionResult>? callback)
			{
				if (callback is null)
					return default;
				return CreateBlock (callback);
			}
		}
		
		internal sealed unsafe class NIDActionArity1V1 : TrampolineBlockBase {
			DActionArity1V1 invoker;
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			public NIDActionArity1V1 (BlockLiteral *block) : base (block)
			{
				invoker = block->GetDelegateForBlock<DActionArity1V1> ();
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			[Preserve (Conditional = true)]
			public static unsafe global::System.Action<global::Intents.INStringResolutionResult>? Create (IntPtr block)
			{
				if (block == IntPtr.Zero)
					return null;
				// Returns the existing managed delegate for a block that came from managed code,
				// and otherwise creates a new NIDActionArity1V1 wrapper.
				return TrampolineBlockBase.GetExistingManagedDelegate (block) as global::System.Action<global::Intents.INStringResolutionResult>
					?? new global::System.Action<global::Intents.INStringResolutionResult> (new NIDActionArity1V1 ((BlockLiteral *) block).Invoke);
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			void Invoke (global::Intents.INStringResolutionResult obj)
			{
				var nsb0_obj = obj.GetHandle ();
				invoker (BlockPointer, nsb0_obj);
			}
		}
		/// <summary>
		/// Same pattern for ShowProjectStatusIntentResponse, used by the HandleShowProjectStatus
		/// and ConfirmShowProjectStatus completions.
		/// </summary>
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		[UserDelegateType (typeof (global::System.Action<global::GalraNo.ShowProjectStatusIntentResponse>))]
		internal delegate void DActionArity1V2 (IntPtr block, NativeHandle obj);
		
		internal static partial class SDActionArity1V2 {
			[UnmanagedCallersOnly]
			[Preserve (Conditional = true)]
			internal static void Invoke (IntPtr block, NativeHandle obj)
			{
				var del = BlockLiteral.GetTarget<global::System.Action<global::GalraNo.ShowProjectStatusIntentResponse>> (block);
				if (del is not null)
					del (Runtime.GetNSObject<global::GalraNo.ShowProjectStatusIntentResponse> (obj)!);
			}
			
			/// <summary>
			/// As with the other shapes, a null callback gives an empty BlockLiteral instead of a
			/// block.
			/// </summary>
			internal static BlockLiteral CreateNullableBlock (global::System.Action<global::GalraNo.ShowProjectStatusIntentResponse>? callback)
			{
				if (callback is null)
					return default;
				return CreateBlock (callback);
			}
		}
		
		internal sealed unsafe class NIDActionArity1V2 : TrampolineBlockBase {
			DActionArity1V2 invoker;
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			public NIDActionArity1V2 (BlockLiteral *block) : base (block)
			{
				invoker = block->GetDelegateForBlock<DActionArity1V2> ();
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			[Preserve (Conditional = true)]
			public static unsafe global::System.Action<global::GalraNo.ShowProjectStatusIntentResponse>? Create (IntPtr block)
			{
				if (block == IntPtr.Zero)
					return null;
				return TrampolineBlockBase.GetExistingManagedDelegate (block) as global::System.Action<global::GalraNo.ShowProjectStatusIntentResponse>
					?? new global::System.Action<global::GalraNo.ShowProjectStatusIntentResponse> (new NIDActionArity1V2 ((BlockLiteral *) block).Invoke);
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			void Invoke (global::GalraNo.ShowProjectStatusIntentResponse obj)
			{
				// Passes the response's handle and this block's pointer to the native function.
				var nsb0_obj = obj.GetHandle ();
				invoker (BlockPointer, nsb0_obj);
			}
		}
		/// <summary>
		/// Same pattern for INBooleanResolutionResult, shared by all seven ResolveGet methods of
		/// the project-status protocol.
		/// </summary>
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		[UserDelegateType (typeof (global::System.Action<global::Intents.INBooleanResolutionResult>))]
		internal delegate void DActionArity1V3 (IntPtr block, NativeHandle obj);
		
		internal static partial class SDActionArity1V3 {
			[UnmanagedCallersOnly]
			[Preserve (Conditional = true)]
			internal static void Invoke (IntPtr block, NativeHandle obj)
			{
				// Recovers the stored Action for the boolean resolution result, or does nothing if
				// none is found.
				var del = BlockLiteral.GetTarget<global::System.Action<global::Intents.INBooleanResolutionResult>> (block);
				if (del is not null)
					del (Runtime.GetNSObject<global::Intents.INBooleanResolutionResult> (obj)!);
			}
			
			internal static BlockLiteral CreateNullableBlock (global::System.Action<global::Intents.INBooleanResolutionResult>? callback)
			{
				if (callback is null)
					return default;
				return CreateBlock (callback);
			}
		}
		
		internal sealed unsafe class NIDActionArity1V3 : TrampolineBlockBase {
			DActionArity1V3 invoker;
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			public NIDActionArity1V3 (BlockLiteral *block) : base (block)
			{
				invoker = block->GetDelegateForBlock<DActionArity1V3> ();
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			[Preserve (Conditional = true)]
			public static unsafe global::System.Action<global::Intents.INBooleanResolutionResult>? Create (IntPtr block)
			{
				if (block == IntPtr.Zero)
					return null;
				// Reuses the managed delegate behind the block when there is one, and otherwise
				// wraps the native block.
				return TrampolineBlockBase.GetExistingManagedDelegate (block) as global::System.Action<global::Intents.INBooleanResolutionResult>
					?? new global::System.Action<global::Intents.INBooleanResolutionResult> (new NIDActionArity1V3 ((BlockLiteral *) block).Invoke);
			}
			
			[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
			void Invoke (global::Intents.INBooleanResolutionResult obj)
			{
				// Converts the result to its handle before calling into native code, since the
				// native side works only with handles.
				var nsb0_obj = obj.GetHandle ();
				invoker (BlockPointer, nsb0_obj);
			}
		}
	}
}
