namespace IEEnhance
{
	// the strings of our XML file, for the language Window-Eyes runs in
	internal class LanguageStrings
	{
		private dynamic dictionary;

		public LanguageStrings( string xmlFile )
		{
			dictionary = Program.weapp.Strings( xmlFile );
		}

		public object GetLanguageDictionaryObject( string key )
		{
			// The entry comes back as object; callers cast it, as AnnounceNotification does to
			// string.
			return dictionary( key );
		}
	}
}
