namespace was.pspf.cps
{
	/// <summary>
	/// What Protect.CheckProtection finds in the licence record.
	/// </summary>
	public enum ProtectionStatus
	{
		TrialPeriodRunning,
		TrialExpired,
		Licenced,
		ErrorProcessingKey
	}
}
