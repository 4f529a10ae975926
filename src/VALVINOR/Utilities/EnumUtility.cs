/*
 * Thin generic wrappers over System.Enum lookups, keyed by a type parameter.
 */
using System;

namespace VALVINOR.Utilities {
	public class EnumUtility {

	public static bool isDefined<T_ENUM>( string iName ) {
		return Enum.IsDefined( typeof(T_ENUM), iName );
	}

	public static T_ENUM parse<T_ENUM>( string iName ) {
		return (T_ENUM)Enum.Parse( typeof(T_ENUM), iName );
	}

	public static T_ENUM parse<T_ENUM>( string iName, T_ENUM iDefault ) {
		// IsDefined with a string matches only exact, case-sensitive names, so "1" or "a, b" fall
		// back to iDefault instead of reaching Enum.Parse.
		if ( isDefined<T_ENUM>( iName ) ) {
			return (T_ENUM)Enum.Parse( typeof(T_ENUM), iName );
		}
		return iDefault;
	}

	public static string getName<T_ENUM>( T_ENUM iName ) {
		return Enum.GetName( typeof(T_ENUM), iName );
	}

	public static string[] getNames<T_ENUM>() {
		return Enum.GetNames( typeof(T_ENUM) );
	}
	}
}
