/*
 * Bit flags for features an account has enabled; combine them with bitwise OR and test them with
 * HasFlag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TorneVex.Models
{
	[Flags]
	public enum AccountTypeFlags
	{
		None = 0,
		[Display(Name="Enable docBox")]
		docBox = 1,
		[Display(Name = "Enable ScanPAK")]
		ScanPAK = 2,
		[Display(Name = "Enable Web Hosting")]
		WebHosting = 4,
		[Display(Name = "Enable Fax Number")]
		FaxNumber = 8,
		[Display(Name = "Enable Outbound Faxes Included")]
		OutboundFaxesIncluded = 16,
		/// <summary>
		/// 32 is skipped, so RolloverScans is bit 6.
		/// </summary>
		[Display(Name = "Enable Rollover Scans")]
		RolloverScans = 64,
		[Display(Name = "Enable Fax")]
		Fax = 128,
		[Display(Name = "Enable Mail-A-Check")]
		MailACheck = 256,
		[Display(Name = "Monthly Fee Counts Against Overage")]
		MonthlyFeeCountsAgainstOverage = 512,
		[Display(Name = "Enable Auto Forwarding")]
		AutoForwarding = 1024,
		[Display(Name = "Enable BAA Request")]
		BAA_Request = 2048,
		/// <summary>
		/// 0x8000000 is bit 27, far above the feature bits, so it can be combined with any of them.
		/// </summary>
		[Display(Name = "Disable")]
		disabled = 0x8000000
	}
}
