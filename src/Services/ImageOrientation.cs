namespace Core.Services
{
	/// <summary>
	/// Image orientation values from 1 to 8, with 0 meaning Unknown.
	/// </summary>
	public enum ImageOrientation
	{
		Unknown = 0,
		UpNormal = 1,
		UpMirrored = 2,
		Bottom = 3,
		BottomMirrored = 4,
		LeftMirrored = 5,
		Right = 6,
		RightMirrored = 7,
		Left = 8,
	}
}
