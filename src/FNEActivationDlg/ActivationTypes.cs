namespace FNEActivationDlg
{
	/// <summary>
	/// The user's details, filled by the host and passed to the dialog by pointer. Each field is
	/// a null-terminated string of at most FieldLength - 1 characters.
	/// </summary>
	public unsafe struct UserInfo
	{
		public const int FieldLength = 128;
		public fixed char Name[FieldLength];
		public fixed char Organization[FieldLength];
		public fixed char Email[FieldLength];
		public fixed char ActivationCode[FieldLength];

		public static string Read(char* field)
		{
			return new string(field);
		}

		public static void Write(char* field, string value)
		{
			int length = System.Math.Min(value.Length, FieldLength - 1);
			for (int i = 0; i < length; i++)
			{
				field[i] = value[i];
			}
			field[length] = '\0';
		}
	}

	/// <summary>
	/// The product, the feature to activate and its serial number, filled by the host; read with
	/// UserInfo.Read.
	/// </summary>
	public unsafe struct ProgInfo
	{
		public fixed char Product[UserInfo.FieldLength];
		public fixed char Feature[UserInfo.FieldLength];
		public fixed char Serial[UserInfo.FieldLength];
	}

	/// <summary>
	/// How the dialog ended.
	/// </summary>
	public enum ActivationReturnValue
	{
		Cancel,
		Activated,
		ActivatedFromFile,
		TrialStarted,
		Deactivated
	}
}
