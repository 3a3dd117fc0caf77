using System;
using UnityEngine;

namespace Dorrefen
{
	public class AssetFileNameTranslator
	{
		public AssetFileNameTranslator ()
		{
		}
		
		/// <summary>
		/// Maps an image name to its platform bundle name: "a/b.png" becomes
		/// "a/b_&lt;platform&gt;.unity3d". Null gives the literal "NULL", and names that already
		/// end in .unity3d are returned unchanged.
		/// </summary>
		public static string TranslateImageFileNameToBundleFileName (string jpgOrPngFileName)
		{
			if (jpgOrPngFileName == null) {
				return "NULL";
			}
			string fileNameToReturn = jpgOrPngFileName;
			if (fileNameToReturn.EndsWith (".unity3d") == false) {
				// The replaces strip these extensions wherever they appear in the name, not only
				// at the end, and mixed-case extensions such as ".Png" are left in place.
				fileNameToReturn = fileNameToReturn.Replace (".jpg", string.Empty).Replace (".png", string.Empty).Replace (".JPG", string.Empty).Replace (".PNG", string.Empty);
				fileNameToReturn = fileNameToReturn + "_"
					+ GlobalAppSettings.GetTechnicalPlatformString () + ".unity3d";
			}
			return fileNameToReturn;
		}
		
		/// <summary>
		/// Works the same way for sounds, with null giving "NULL".
		/// </summary>
		public static string TranslateSoundFileNameToBundleFileName (string soundFileName)
		{
			if (soundFileName == null) {
				return "NULL";
			}
			if (soundFileName.EndsWith (".unity3d") == false) {
				soundFileName = soundFileName.Replace (".mp3", string.Empty).Replace (".MP3", string.Empty);
				// Removes the en_US/ folder part, so "en_US/x.mp3" becomes "x_<platform>.unity3d".
				soundFileName = soundFileName.Replace("en_US/", string.Empty);
				soundFileName = soundFileName + "_"
					+ GlobalAppSettings.GetTechnicalPlatformString () + ".unity3d";
			}
			return soundFileName;
		}
	}
}
