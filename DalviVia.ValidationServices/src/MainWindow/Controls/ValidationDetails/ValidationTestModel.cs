/*
 * Holds the display state of one validation test for a data-bound details view. That state covers
 * texts, a result code, reference and scan images with cropped versions, a crop rectangle, OCR
 * strings, and links to the engine and to a parent test. Most properties store into a private
 * field and raise PropertyChanged with the property's name only when the new value differs, so a
 * bound view refreshes without repeated notifications. The auto-properties near the end carry
 * match results and confidence values without notifying. ShowMapCommand wraps ShowMap, which
 * starts a process from ResultInfo.
 */
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using DalviVia.Validation.Common;
using DalviVia.UI;

namespace DalviVia.MainWindow.Controls.ValidationDetails
{
    public class ValidationTestModel : INotifyPropertyChanged
    {
        public const float CrossMatchFieldThreshold = 60.0F;

        /// <summary>
        /// The caption default is written to the field directly, so no PropertyChanged fires during
        /// construction; every other field starts at its type default (null strings and arrays,
        /// zero, false, an empty Rectangle).
        /// </summary>
        public ValidationTestModel()
        {
            this._referenceCaption = "Reference";
        }
        #region Fields

        private string _name;

        private string _description;

        private string _resultInfo;

        private string _result;

        private int _codeResult;

        private string _testType;

        private string _testGroup;

        private bool _isExpandable;
       
        /// <summary>
        /// Rectangle is a struct, so the setter's == compares X, Y, Width and Height; assigning an
        /// equal rectangle raises nothing.
        /// </summary>
        private Rectangle _imageRectangle;

        /// <summary>
        /// For the byte[] fields the setters compare with ==, which for arrays is reference
        /// equality: assigning a new array with identical bytes still raises PropertyChanged, while
        /// changing bytes inside the held array raises nothing.
        /// </summary>
        private byte[] _referenceImage;

        private byte[] _referenceImageCropped;

        private ValidationEngine _source;

        private byte[] _scanImage;

        private byte[] _scanImageCropped;
        
        private string _docFileName;

        private string _ocrData1;

        private string _ocrData2;
      
        private string _imageType;

        private string _referenceCaption;

        private string _source1;

        /// <summary>
        /// Lets tests form a hierarchy by pointing at another ValidationTestModel; nothing here
        /// keeps parent and child consistent or stops a cycle.
        /// </summary>
        private ValidationTestModel _parent;
        
        #endregion
        #region ValidationTestModel members

        #region Public
        /// <summary>
        /// Title text property
        /// </summary>
        public string Name {
            get
            {
                return this._name;
            }
            set
            {
                // String == compares contents, so setting an equal string, or null over null,
                // returns before notifying.
                if (this._name == value)
                {
                    return;
                }
                this._name = value;
                // The literal must match the property name exactly; a binding listening for "Name"
                // would miss changes if the property were renamed and this string left as is.
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Description text property
        /// </summary>
        
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description == value)
                {
                    return;
                }
                this._description = value;
                this.OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Detail text property
        /// </summary>
        public string ResultInfo
        {
            get
            {
                return this._resultInfo;
            }
            set
            {
                if (this._resultInfo == value)
                {
                    return;
                }
                this._resultInfo = value;
                OnPropertyChanged("ResultInfo");
            }
        }

        /// <summary>
        /// Result text property
        /// </summary>
        public string Result
        {
            get
            {
                return this._result;
            }
            set
            {
                if (this._result == value)
                {
                    return;
                }
                this._result = value;
                OnPropertyChanged("Result");
            }
        }

        /// <summary>
        /// Validation result implementation as enum
        /// </summary>
        public int CodeResult
        {
            get
            {
                return this._codeResult;
            }
            set
            {
                if (this._codeResult == value)
                {
                    return;
                }
                // Any int is stored; no range or enum membership check is made.
                this._codeResult = value;
                OnPropertyChanged("CodeResult");
            }
        }

        public string TestType
        {
            get
            {
                return this._testType;
            }
            set
            {
                if (this._testType == value)
                {
                    return;
                }
                this._testType = value;
                OnPropertyChanged("TestType");
            }
        }

        public string TestGroup
        {
            get
            {
                return this._testGroup;
            }
            set
            {
                if (this._testGroup == value)
                {
                    return;
                }
                this._testGroup = value;
                OnPropertyChanged("TestGroup");
            }
        }

        public ValidationTestModel Parent
        {
            get
            {
                return this._parent;
            }
            set
            {
                // Reference comparison: only assigning a different instance raises
                // PropertyChanged.
                if (this._parent == value)
                {
                    return;
                }
                this._parent = value;
                OnPropertyChanged("Parent");
            }
        }

        public bool IsExpandable
        {
            get
            {
                return this._isExpandable;
            }
            set
            {
                if (this._isExpandable == value)
                {
                    return;
                }
                this._isExpandable = value;
                OnPropertyChanged("IsExpandable");
            }
        }

        public Rectangle ImageRectangle
        {
            get
            {
                return this._imageRectangle;
            }

            set
            {
                if (this._imageRectangle == value)
                {
                    return;
                }
                this._imageRectangle = value;
                OnPropertyChanged("ImageRectangle");
            }
        }

        public byte[] ScanImage
        {
            get
            {
                return this._scanImage;
            }

            set
            {
                if (this._scanImage == value)
                {
                    return;
                }
                this._scanImage = value;
                OnPropertyChanged("ScanImage");
            }
        }

        public byte[] ScanImageCropped
        {
            get { return _scanImageCropped; }
            // This setter has no equality check, so every assignment, even the same array or null
            // over null, raises PropertyChanged for ScanImageCropped.
            set
            {
                _scanImageCropped = value;
                OnPropertyChanged("ScanImageCropped");
            }
        }

        public byte[] ReferenceImage
        {
            get { return this._referenceImage; }

            set
            {
                if (this._referenceImage == value)
                {
                    return;
                }
                this._referenceImage = value;
                OnPropertyChanged("ReferenceImage");
            }
        }

        public byte[] ReferenceImageCropped
        {
            get { return _referenceImageCropped; }
            set
            {
                if (this._referenceImageCropped == value)
                {
                    return;
                }
                this._referenceImageCropped = value;
                OnPropertyChanged("ReferenceImageCropped");
            }
        }

        public string DocFileName
        {
            get
            {
                return this._docFileName;
            }

            set
            {
                if (this._docFileName == value)
                {
                    return;
                }
                this._docFileName = value;
                OnPropertyChanged("DocFileName");
            }
        }

        /// <summary>
        /// Starts as "Reference" from the constructor, not null.
        /// </summary>
        public string ReferenceCaption
        {
            get
            {
                return this._referenceCaption;
            }
            set
            {
                if (this._referenceCaption == value)
                {
                    return;
                }
                this._referenceCaption = value;
                OnPropertyChanged("ReferenceCaption");
            }
        }

        public string ImageType
        {
            get { return _imageType; }
            set
            {
                if (_imageType == value)
                {
                    return;
                }
                _imageType = value;
                OnPropertyChanged("ImageType");
            }
        }

        public string Source1
        {
            get { return _source1; }
            set
            {
                if (_source1 == value)
                {
                    return;
                }
                _source1 = value;
                OnPropertyChanged("Source1");
            }
        }

        public string OcrData1
        {
            get { return this._ocrData1; }
            set
            {
                if (this._ocrData1 == value)
                {
                    return;
                }
                this._ocrData1 = value;
                OnPropertyChanged("OcrData1");
            }
        }

        public string OcrData2
        {
            get { return this._ocrData2; }
            set
            {
                if (this._ocrData2 == value)
                {
                    return;
                }
                this._ocrData2 = value;
                OnPropertyChanged("OcrData2");
            }
        }

        public ValidationEngine Source
        {
            get { return _source; }
            set
            {
                if (_source == value)
                {
                    return;
                }
                this._source = value;
                OnPropertyChanged("Source");
            }
        }

        /// <summary>
        /// From here on the properties are auto-implemented and raise no PropertyChanged, so a
        /// bound view only sees the value present when it read them.
        /// </summary>
        public bool EmptyReferenceImage { get; set; }
        public byte Orientation { get; set; }
        /// <summary>
        /// Plain enumerables: a lazily evaluated sequence is re-run each time a consumer enumerates
        /// it.
        /// </summary>
        public IEnumerable<CrossMatchResult> CrossMatchResults { get; set; }
        public IEnumerable<CrossMatchResult> TemplateMatchResults { get; set; }
        /// <summary>
        /// Nullable confidences: null means no value was set, which is distinct from zero.
        /// </summary>
        public int? Confidence { get; set; }
        public int? ConfidenceByDates { get; set; }
        public int? ConfidenceByName { get; set; }
        public bool TotalResult { get; set; }
        public bool ConfidenceByDatesResult { get; set; }
        public bool ConfidenceByNameResult { get; set; }

        public int OrdinalNo { get; set; }

        public IdentiFraudResult IdentiFraudResults { get; set; }

        #endregion
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional invoke reads the event once, so a call with no subscribers does
        /// nothing; being virtual, a derived class can override it to add to or replace the
        /// notification.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Commands
        /// <summary>
        /// Returns the constant false regardless of ResultInfo or any other state.
        /// </summary>
        public bool IsShowMap {
            get
            {          
                return false;
            }
        }

        /// <summary>
        /// A new ActionCommand is built on each read, so two reads return different objects;
        /// executing either one calls ShowMap.
        /// </summary>
        public ActionCommand ShowMapCommand
        {
            get
            {
                return new ActionCommand(this.ShowMap);
            }
        }
        #endregion
        #endregion
        #region Private methods
        private void ShowMap()
        {        
            // ResultInfo becomes the ProcessStartInfo file name, so it must name something the
            // system can start, such as a path or URI; a null or empty value makes Process.Start
            // throw, and nothing here catches it.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.ResultInfo));
        }
        #endregion
    }
}
