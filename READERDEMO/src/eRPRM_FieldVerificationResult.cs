/*
 * Five field verification outcomes, with 0 (Disabled) as the enum's default value.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("93378107-7BE3-49DF-A333-ECAEB70884E1")]
	public enum eRPRM_FieldVerificationResult
	{
		RCF_Disabled = 0,
		RCF_Verified = 1,
		RCF_Not_Verified = 2,
		RCF_Compare_True = 3,
		RCF_Compare_False = 4
	} ;
}
