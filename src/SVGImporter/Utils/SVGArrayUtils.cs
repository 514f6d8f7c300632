namespace SVGImporter.Utils {
	
	/// <summary>
	/// Utility for operating on Array data.
	/// </summary>
	public class SVGArrayUtils
	{
		/// <summary>
		/// Create an array with preinitialized values
		/// </summary>
		/// <param name="value">Initialization Value.</param>
		/// <param name="length">Length of the Array.</param>
		public static T[] CreatePreinitializedArray<T>(T value, int length)
		{
			// For reference types every slot holds the same object. A negative length throws.
			T[] array = new T[length];
			for(int i=0;i<length;i++)
			{
				array[i] = value;
			}
			return array;
		}
	}
}
