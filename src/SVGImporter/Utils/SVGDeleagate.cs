/*
 * Three overloads report whether a given Action, Action<T> or Action<T1,T2> appears among the
 * entries of a delegate's invocation list, returning false for a null source or comparand.
 */
using System;

namespace SVGImporter.Utils
{
	public static class SVGDeleagate
	{
		public static bool IsRegistered (Delegate source, Action compare) {
			if (source == null || compare == null) {
				return false;
			}
			Delegate[] invocationList = source.GetInvocationList();
			if (invocationList == null || invocationList.Length == 0) {
				return false;
			}
			
			for (int i = 0; i < invocationList.Length; i++) {
				// Delegate.Equals matches on delegate type, target and method, so a freshly
				// created delegate for the same method on the same object still counts as
				// registered.
				if(invocationList[i].Equals(compare)) {
					return true;
				}
			}
			return false;
		}

		public static bool IsRegistered<T> (Delegate source, Action<T> compare) {
			if (source == null || compare == null) {
				return false;
			}
			Delegate[] invocationList = source.GetInvocationList();
			if (invocationList == null || invocationList.Length == 0) {
				return false;
			}
			
			for (int i = 0; i < invocationList.Length; i++) {
				if(invocationList[i].Equals(compare)) {
					return true;
				}
			}
			return false;
		}
		
		public static bool IsRegistered<T1, T2> (Delegate source, Action<T1, T2> compare) {
			if (source == null || compare == null) {
				return false;
			}
			Delegate[] invocationList = source.GetInvocationList();
			if (invocationList == null || invocationList.Length == 0) {
				return false;
			}
			
			for (int i = 0; i < invocationList.Length; i++) {
				if(invocationList[i].Equals(compare)) {
					return true;
				}
			}
			return false;
		}
	}
}
