/*
 * Binds objc_msgSend from libobjc so that a message taking a document pointer, a bool and a
 * context pointer can be sent straight to the Objective-C runtime.
 */
using System;
using System.Runtime.InteropServices;

namespace Velvario.ProjectMac
{
public static class Messaging
{
[DllImport ("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
public static extern IntPtr Intptr_objc_msgSend (IntPtr receiver, IntPtr selector, IntPtr document, bool shouldClose, IntPtr contextInfo);
}
}
