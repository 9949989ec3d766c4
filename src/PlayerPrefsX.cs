using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Stores arrays and a Vector3 as single PlayerPrefs strings, with values joined by '|'; strings
/// use a chosen separator, '\n' by default.
/// </summary>
public static class PlayerPrefsX
{
	#region Vector3
	
	//Sets a Vector3 value for the preference with the given key.
	public static bool SetVector3(string key, Vector3 vector)
	{
		// E.g. (1, 2.5, 0) is stored as "1|2.5|0".
		return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z });
	}
	
	//Returns the value corresponding to key in the preference file if it
	//exists. If it doesn't exist,  it will return Vector3.zero.
	public static Vector3 GetVector3(string key)
	{
		float[] vector = GetFloatArray(key);
		// Fewer than three stored values, including a missing key, gives Vector3.zero.
		if(vector.Length < 3) {
			return Vector3.zero;
		}
		return new Vector3(vector[0],vector[1],vector[2]);
	}
	#endregion
	
	#region Bool
	//Sets an array of bool values for the preference with the given key. Returns
	//true on success, false on failure.
	//The matching Get method is GetBoolArray().
	public static bool SetBoolArray(String key, params bool[] boolArray)
	{
		// Empty arrays are rejected and nothing is written, so a key saved here always holds at
		// least one element.
		if(boolArray.Length == 0) {
			return false;
		}
		StringBuilder builder = new StringBuilder();
		// The separator goes only between elements, with none trailing; {true, false} becomes
		// "True|False".
		for(int i = 0; i < boolArray.Length - 1; i++) {
			builder.Append(boolArray[i]).Append("|");
		}
		builder.Append(boolArray[boolArray.Length - 1]);
		// A failed write is returned as false rather than thrown.
		try {
			PlayerPrefs.SetString(key, builder.ToString());
		} catch(Exception) {
			return false;
		}
		return true;
	}
	
	//Returns the bool array value corresponding to key in the preference file
	//if it exists. Returns an empty array if it doesn't exist.
	public static bool[] GetBoolArray(String key)
	{
		if(PlayerPrefs.HasKey(key)) {
			// Every piece must parse as a boolean, or Convert.ToBoolean throws.
			string[] stringArray = PlayerPrefs.GetString(key).Split("|"[0]);
			bool[] boolArray = new bool[stringArray.Length];
			for(int i = 0; i < stringArray.Length; i++) {
				boolArray[i] = Convert.ToBoolean(stringArray[i]);
			}
			return boolArray;
		}
		return new bool[0];
	}
	
	//Returns the bool array value corresponding to key in the preference file
	//if it exists. Returns defaultValue array if it doesn't exist.
	public static bool[] GetBoolArray(String key, bool defaultValue, int defaultSize)
	{
		if(PlayerPrefs.HasKey(key)) {
			return GetBoolArray(key);
		}
		// A missing key gives defaultSize copies of defaultValue; an existing key ignores both.
		bool[] defaultArray = new bool[defaultSize];
		for(int i = 0; i < defaultSize; i++) {
			defaultArray[i] = defaultValue;
		}
		return defaultArray;
	}
	#endregion
	
	#region Integer
	//Sets an array of int values for the preference with the given key. Returns
	//true on success, false on failure.
	//The matching Get method is GetIntArray().
	public static bool SetIntArray(String key, params int[] intArray)
	{
		
		if(intArray.Length == 0) {
			
			return false;
		}
		StringBuilder builder = new StringBuilder();
		for(int i = 0; i < intArray.Length - 1; i++) {
			builder.Append(intArray[i]).Append("|");
		}
		builder.Append(intArray[intArray.Length - 1]);
		try {
			PlayerPrefs.SetString(key, builder.ToString());
		} catch(Exception) {
			
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Writes a size by size grid row by row as one flat list, so {{1,2},{3,4}} becomes "1|2|3|4".
	/// The array must span at least size in both dimensions.
	/// </summary>
	public static bool  SetIntArray(string key, int size, int[,] intArray)
	{
		if(size == 0) {
			
			return false;
		}
		StringBuilder builder = new StringBuilder();
		int lastIndex = size -1;
		for(int i = 0; i < size; i++) {
			for (int j = 0; j < size; j++)
			{
				// Only the last cell goes without a trailing separator.
				if(i == lastIndex && j == lastIndex)
				{
					builder.Append(intArray[i,j]);
				}else{
					builder.Append(intArray[i,j]).Append("|");
				}
			}
		}
		try {
			PlayerPrefs.SetString(key, builder.ToString());
		} catch(Exception) {
			
			return false;
		}
		
		return true;
	}

	
	//Returns the int array value corresponding to key in the preference file
	//if it exists.Returns an empty array if it doesn't exist.
	public static int[] GetIntArray(String key)
	{
		
		if(PlayerPrefs.HasKey(key)) {
		
			string[] stringArray = PlayerPrefs.GetString(key).Split("|"[0]);
			int[] intArray = new int[stringArray.Length];
			for(int i = 0; i < stringArray.Length; i ++) {
				// Convert.ToInt32 throws on any piece that is not a whole number.
				intArray[i] = Convert.ToInt32(stringArray[i]);
			}
			return intArray;
		}

		return new int[0];
	}

	/// <summary>
	/// Reads the flat list back row by row; the stored value needs at least size*size numbers and
	/// the size used when saving, or cells shift or the index runs out. A missing key gives a 0 by
	/// 0 array.
	/// </summary>
	public static int[,] GetIntArray(String key, int size)
	{
		
		if(PlayerPrefs.HasKey(key)) {
			
			string[] stringArray = PlayerPrefs.GetString(key).Split("|"[0]);
			int[,] intArray = new int[size,size];
			int index = 0;
			for(int i = 0; i < size; i ++) {
				for (int j = 0; j < size; j++)
				{
					intArray[i,j] = Convert.ToInt32(stringArray[index]);
					index ++;
				}
			}
			return intArray;
		}
		
		return new int[0,0];
	}
	
	//Returns the int array value corresponding to key in the preference file
	//if it exists. Returns defaultValue array if it doesn't exist.
	public static int[] GetIntArray(String key, int defaultValue, int defaultSize)
	{
		
		if(PlayerPrefs.HasKey(key)) {
			return GetIntArray(key);
		}
		int[] defaultArray = new int[defaultSize];
		for(int i = 0; i < defaultSize; i++) {
			defaultArray[i] = defaultValue;
		}
		return defaultArray;
	}
	#endregion
	
	#region Float
	//Sets an array of float values for the preference with the given key. Returns
	//true on success, false on failure.
	//The matching Get method is GetFloatArray().
	public static bool SetFloatArray(String key, params float[] floatArray)
	{
		if(floatArray.Length == 0) {
			return false;
		}
		StringBuilder builder = new StringBuilder();
		
		for(int i = 0; i < floatArray.Length - 1; i++) {
			// Writing and reading both use the current culture's number format, so values must be
			// read back under the same format.
			builder.Append(floatArray[i]).Append("|");
		}
		builder.Append(floatArray[floatArray.Length - 1]);
		
		try {
			PlayerPrefs.SetString(key, builder.ToString());
		} catch(Exception) {
			return false;
		}
		return true;
	}
	
	//Returns the float array value corresponding to key in the preference file
	//if it exists. Returns an empty array if it doesn't exist.
	public static float[] GetFloatArray(String key)
	{
		if(PlayerPrefs.HasKey(key)) {
			string[] stringArray = PlayerPrefs.GetString(key).Split("|"[0]);
			float[] floatArray = new float[stringArray.Length];
			for(int i = 0; i < stringArray.Length; i++) {
				floatArray[i] = Convert.ToSingle(stringArray[i]);
			}
			return floatArray;
		}
		return new float[0];
	}
	
	//Returns the float array value corresponding to key in the preference file
	//if it exists. Returns defaultValue array if it doesn't exist.
	public static float[] GetFloatArray(String key, float defaultValue, int defaultSize)
	{
		if(PlayerPrefs.HasKey(key)) {
			return GetFloatArray(key);
		}
		float[] defaultArray = new float[defaultSize];
		for(int i = 0; i < defaultSize; i++) {
			defaultArray[i] = defaultValue;
		}
		return defaultArray;
	}
	#endregion
	
	#region String
	//Sets an array of string values for the preference with the given key.
	//'separator' is used to separate the different string values. Returns true
	//on success, false on failure.
	//The matching Get method is GetStringArray().
	public static bool SetStringArray(String key, char separator, params String[] stringArray)
	{
		if(stringArray.Length == 0) {
			return false;
		}
		try {
			// The separator must not occur inside any element, or reading splits it into extra
			// entries.
			PlayerPrefs.SetString(key, String.Join(separator.ToString(), stringArray));
		} catch(Exception) {
			return false;
		}
		return true;
	}
	
	//Sets an array of string values for the preference with the given key. Returns
	//true on success, false on failure.
	//The matching Get method is GetStringArray().
	public static bool SetStringArray(String key, params String[] stringArray)
	{
		// Uses a newline as separator, matching GetStringArray(key) and the overloads that default
		// to '\n'.
		if(SetStringArray(key,'\n', stringArray) == false) {
			return false;
		}
		return true;
	}
	
	//Gets the contents of an existing array of string values that was set using
	//SetStringArray(). 'separator' indicates the separator character used can
	//be used to separate the different string values.
	public static string[] GetStringArray(String key, char separator)
	{
		if(PlayerPrefs.HasKey(key)) {
			// Split returns at least one element, so a stored key never yields an empty array.
			return PlayerPrefs.GetString(key).Split(separator);
		}
		return new string[0];
	}
	
	//Gets the contents of an existing array of string values that was set using
	//SetStringArray().
	public static string[] GetStringArray(String key)
	{
		if(PlayerPrefs.HasKey(key)) {
			return PlayerPrefs.GetString(key).Split('\n');
		}
		return new string[0];
	}

	public static string[] GetStringArray(String key, char separator, string defaultValue, int defaultSize)
	{
		if(PlayerPrefs.HasKey(key)) {
			return PlayerPrefs.GetString(key).Split(separator);
		}
		// A missing key gives defaultSize copies of defaultValue.
		string[] defaultArray = new string[defaultSize];
		for(int i = 0; i < defaultSize; i++) {
			defaultArray[i] = defaultValue;
		}
		return defaultArray;
	}
	
	//Returns the string array value corresponding to key in the preference file
	//if it exists. Returns defaultValue array if it doesn't exist.
	public static string[] GetStringArray(String key, string defaultValue, int defaultSize)
	{
		return GetStringArray(key,'\n', defaultValue, defaultSize);
	}
	#endregion
}
