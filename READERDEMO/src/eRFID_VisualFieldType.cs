/*
 * Visual field type codes forming one unbroken run of 32 values from 300 to 331, so a range check
 * from 300 to 331 covers every member and nothing else.
 */
namespace READERDEMO
{
  [System.Runtime.InteropServices.Guid("4001F254-A981-43FE-9A8D-C187B90DFFC6")]
  public enum eRFID_VisualFieldType
  {
		/// <summary>
		/// Numbering starts at 300, so zero or any default value matches no field.
		/// </summary>
		ft_SBH_SecurityOptions = 300,
		ft_SBH_IntegrityOptions = 301,
		ft_Date_of_Creation = 302,
		ft_Validity_Period = 303,
		ft_Patron_Header_Version = 304,
		ft_BDB_Type = 305,
		ft_Biometric_Type = 306,
		ft_Biometric_Subtype = 307,
		ft_Biometric_ProductID = 308,
		ft_Biometric_Format_Owner = 309,
		ft_Biometric_Format_Type = 310,
		ft_Phone = 311,
		ft_Profession = 312,
		ft_Title = 313,
		ft_Personal_Summary = 314,
		ft_Other_Valid_ID = 315,
		ft_Custody_Info = 316,
		ft_Other_Name = 317,
		ft_Observations = 318,
		ft_Tax = 319,
		ft_Date_of_Personalization = 320,
		ft_Personalization_SN = 321,
		ft_OtherPerson_Name = 322,
		ft_PersonToNotify_Date_of_Record = 323,
		ft_PersonToNotify_Name = 324,
		ft_PersonToNotify_Phone = 325,
		ft_PersonToNotify_Address = 326,
		/// <summary>
		/// The four DS certificate fields sit together at 327 to 330.
		/// </summary>
		ft_DS_Certificate_Issuer = 327,
		ft_DS_Certificate_Subject = 328,
		ft_DS_Certificate_ValidFrom = 329,
		ft_DS_Certificate_ValidTo = 330,
		ft_VRC_DataObject_Entry = 331
  }
}
