using System.Collections;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Keeps the active save profile. A profile is the file profile_N.xml under
	/// Application.persistentDataPath; whenever the active profile is dirty it is written at the end
	/// of the frame, so setting a value is all it takes to keep it.
	/// </summary>
	public class SaveGameManager : MonoBehaviour
	{
		#region Constants
		private const string PROFILE_FILE_NAME_FORMAT = "profile_{0}.xml";
		#endregion

		#region Fields
		private static SaveGameManager instance;
		private static XmlSerializer serializer;
		private static int activeProfileIndex;
		#endregion

		/// <summary>
		/// The active profile.
		/// </summary>
		public static ProfileSaveData Active { get; private set; }

		#region Unity callbacks
		private void Awake()
		{
			instance = this;
		}

		private void OnApplicationQuit()
		{
			WriteIfDirty();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Prepares the serializer and starts writing dirty profiles at the end of each frame.
		/// </summary>
		public static void Initialise()
		{
			serializer = new XmlSerializer(typeof(ProfileSaveData));
			instance.StartCoroutine(instance.WriteAtEndOfFrames());
		}

		/// <summary>
		/// Loads the profile of that index, or starts a new one if it has no file.
		/// </summary>
		public static void SetActiveProfile(int profileIndex)
		{
			activeProfileIndex = profileIndex;
			string path = GetProfilePath(profileIndex);
			if (File.Exists(path))
			{
				using (FileStream stream = File.OpenRead(path))
				{
					Active = (ProfileSaveData)serializer.Deserialize(stream);
				}
				Active.IsDirty = false;
			}
			else
			{
				Active = ProfileSaveData.CreateNew();
				Active.IsDirty = true;
			}
		}

		/// <summary>
		/// Replaces the active profile with a new one, written at the end of the frame.
		/// </summary>
		public static void ResetCurrentProfile()
		{
			Active = ProfileSaveData.CreateNew();
			Active.IsDirty = true;
		}
		#endregion

		#region Private methods
		private IEnumerator WriteAtEndOfFrames()
		{
			WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
			while (true)
			{
				yield return endOfFrame;
				WriteIfDirty();
			}
		}

		private static void WriteIfDirty()
		{
			if (null == Active || !Active.IsDirty)
			{
				return;
			}

			string path = GetProfilePath(activeProfileIndex);
			using (FileStream stream = File.Create(path))
			{
				serializer.Serialize(stream, Active);
			}
			Active.IsDirty = false;
		}

		private static string GetProfilePath(int profileIndex)
		{
			return Path.Combine(Application.persistentDataPath, string.Format(PROFILE_FILE_NAME_FORMAT, profileIndex));
		}
		#endregion
	}
}
