/*
 * Chooses the named template that displays a validation test by checking the test's name, type and
 * which result or image fields are set, in a fixed order where the first matching rule wins. Each
 * template is found as a resource by searching up from the container element. Items that are not
 * tests, and tests that match no rule, get the empty template.
 */
#region

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DalviVia.MainWindow.Controls.ValidationDetails;
using DalviVia.Validation.Common;

#endregion

namespace DalviVia.ValidationServices.UI
{
    class TestDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement fe = container as FrameworkElement;

            if (fe != null && item != null)
            {
                var test = item as ValidationTestModel;

                if (test != null)
                {
                    // The name rule comes first, so a test with this name keeps its template
                    // whatever its type or results.
                    if (test.Name == "IdentiFraud")
                    {
                        return fe.FindResource("IdentiFraudTemplate") as DataTemplate;
                    }
                    if (test.TestType == "DONOR" || test.TestType == "REALID")
                    {
                        return fe.FindResource("MarkTestDataTemplate") as DataTemplate;
                    }
                    // Tests of this type never reach the general rules below. Without cross-match
                    // results they show the empty template.
                    if (test.TestType == "IROCR")
                    {
                        if (test.CrossMatchResults != null
                            && test.CrossMatchResults.Count() > 0)
                            return fe.FindResource("FullCrossMatchTemplate") as DataTemplate;
                        return fe.FindResource("EmptyDataTemplate") as DataTemplate;
                    }
                    // A test with a cropped scan image skips this rule, even if it has cross-match
                    // results, and can still reach the cropped-image rules below.
                    if (test.CrossMatchResults != null
                        && test.CrossMatchResults.Count() > 0 && test.ScanImageCropped == null) //OCR
                    {
                        // One result with a second source is enough to pick the cross-match
                        // template.
                        if (test.CrossMatchResults.Any(x => x.Source2 != null))
                            return fe.FindResource("CrossMatchTemplate") as DataTemplate;
                        return fe.FindResource("OcrDataTemplate") as DataTemplate;
                    }

                    if (test.TemplateMatchResults != null)
                    {
                        return fe.FindResource("TemplateMatchDataTemplate") as DataTemplate;
                    }

                    if (test.Source == ValidationEngine.VeriDocs && test.ScanImage != null)
                    {
                        return fe.FindResource("VeriDocsImageTemplate") as DataTemplate;
                    }

                    // Both cropped images are required. A test with only a cropped scan falls
                    // through to the full-image check.
                    if (test.ScanImageCropped != null && test.ReferenceImageCropped != null)
                    {
                        return fe.FindResource("CroppedTestDataTemplate") as DataTemplate;
                    }

                    if (test.ScanImage != null)
                    {
                        return fe.FindResource("FullImagesTestDataTemplate") as DataTemplate;
                    }
                }
            }

            return fe.FindResource("EmptyDataTemplate") as DataTemplate;
        }

    }
}
