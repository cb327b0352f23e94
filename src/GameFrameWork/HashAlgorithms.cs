namespace GameFrameWork
{
	/// <summary>Hash functions over bytes.</summary>
	public class HashAlgorithms
	{
		/// <summary>The 32-bit FNV-1a hash of data.</summary>
		public static int fnvHash(byte[] data)
		{
			unchecked
			{
				int hash = (int)2166136261;
				for (int i = 0; i < data.Length; i++)
				{
					hash = (hash ^ data[i]) * 16777619;
				}
				return hash;
			}
		}
	}
}
