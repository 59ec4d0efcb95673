namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Ordinal type identifiers with large gaps (73, 85, 92); compare with equality and do not
	/// assume the range is contiguous or can be used as an array index.
	/// </summary>
	[Guid("B665A813-C39E-43E3-A2E4-7BA92BD90474")]
	public enum eRPRM_ResultType
	{
		RPRM_ResultType_Empty = 0,
		RPRM_ResultType_RawImage = 1,
		RPRM_ResultType_FileImage = 2,
		RPRM_ResultType_MRZ_OCR_Extended = 3,
		RPRM_ResultType_BarCodes = 5,
		RPRM_ResultType_Graphics = 6,
		RPRM_ResultType_MRZ_TestQuality = 7,
		RPRM_ResultType_DocumentTypesCandidates = 8,
		RPRM_ResultType_ChosenDocumentTypeCandidate = 9,
		RPRM_ResultType_DocumentsInfoList = 10,
		RPRM_ResultType_OCRLexicalAnalyze = 15,
		RPRM_ResultType_RawUncroppedImage = 16,
		RPRM_ResultType_Visual_OCR_Extended = 17,
		RPRM_ResultType_BarCodes_TextData = 18,
		RPRM_ResultType_BarCodes_ImageData = 19,
		RPRM_ResultType_Authenticity = 20,
		RPRM_ResultType_EOSImage = 23,
		RPRM_ResultType_BayerImage = 24,
		RPRM_ResultType_MagneticStripe = 25,
		RPRM_ResultType_MagneticStripe_TextData = 26,
		RPRM_ResultType_FieldFileImage = 27,
		RPRM_ResultType_DatabaseCheck = 28,
		RPRM_ResultType_FingerprintTemplateISO = 29,
		RPRM_ResultType_InputImageQuality = 30,
		RPRM_ResultType_DeviceInfo = 31,
		RPRM_ResultType_LivePortrait = 32,
		RPRM_ResultType_Status = 33,
		RPRM_ResultType_Portrait_Comparison = 34,
		RPRM_ResultType_ExtPortrait = 35,
		RPRM_ResultType_Text = 36,
		RPRM_ResultType_Images = 37,
		RPRM_ResultType_FingerPrints = 38,
		RPRM_ResultType_BSI_XML_v2 = 73,
		RPRM_ResultType_DocumentPosition = 85,
		RPRM_ResultType_BSI_XML = 92,

		// Names DalviVia.RegulaModule's RegulaCardReader uses for the results above: the barcodes whose module data it
		// reads, the field analysis comparing the visual zone with the machine-readable zone
		// (Document_Field_Analysis_Info with Field_Visual and Field_MRZ), the page images read by
		// light, the graphic fields (portrait, signature) and the authenticity checks
		// (Document_Authenticity).
		RPRM_ResultType_Barcode_Result = RPRM_ResultType_BarCodes,
		RPRM_ResultType_MrzOcr_Result = RPRM_ResultType_OCRLexicalAnalyze,
		RPRM_ResultType_Reader_File_Images = RPRM_ResultType_FileImage,
		RPRM_ResultType_Reader_Graphics_File_Images = RPRM_ResultType_Graphics,
		RPRM_ResultType_Docs_Authenticity = RPRM_ResultType_Authenticity
	} ;
}
