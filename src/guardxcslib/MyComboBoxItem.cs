namespace guardxcslib
{
	/// <summary>
	/// Used for DropDownComboBoxes to save a additional key. Add to items where set DisplayName
	/// </summary>
	internal class MyComboBoxItem
	{
		private string _displayname;
        private string _key;

		public MyComboBoxItem(string displayname, string key)
		{
			_displayname = displayname;
            _key = key;
		}

        /// <summary>
        ///  used to display object as a string
        /// </summary>
        public override string ToString()
        {
            return _displayname;
        }
		
		public string DisplayName
		{
			get
			{
				return _displayname;
			}
			set
			{
				_displayname = value;
			}
		}


		public string Key
		{
			get
			{
				return _key;
			}
			set
			{
                _key = value;
			}
		}
	}
}
