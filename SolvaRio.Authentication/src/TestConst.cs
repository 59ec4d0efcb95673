/*
 * Gives names to integer test codes grouped by leading digit: the 3xxxx codes are UV and the 4xxxx
 * codes IR, each with a general code ending in 0000 beside the side-specific ones.
 */
namespace SolvaRio.Authentication {
    public class TestConst {
        public const int TemplateMatch = 1;

        public const int DocumentData = 10000;

        public const int CrossMatch = 20001;

        public const int UVFront = 30001;
        public const int UVBack = 30002;
        public const int UVFormatFront = 30003;
        public const int UVFormatBack = 30004;
        public const int UVGeneral = 30000;

        public const int IRFront = 40001;
        public const int IRBack = 40002;
        public const int IROcr = 40003;
        public const int IR = 40000;

        public const int VoidMark = 50001;
        public const int RealID = 50004;
        public const int Donor = 50005;
        public const int AddressAuthentication = 50006;
        public const int RfidCrossMatch = 50007;
        public const int CameraDocumentFace = 50008;
        public const int RfidDocumentFace = 50011;


        public const int BarCodeSize = 60001;
        public const int AntiSpoofing = 80000;

        /// <summary>
        /// This code and UnderAge belong to the 5xxxx range above despite sitting apart, so a new
        /// 5xxxx code must not reuse 50002 or 50003.
        /// </summary>
        public const int DocumentExpiration = 50003;

        public const int UnderAge = 50002;

    }
}
