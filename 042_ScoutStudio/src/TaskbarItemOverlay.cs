/*
 * Lets XAML set a content object and a DataTemplate on a TaskbarItemInfo and turns them into its
 * overlay icon. Both attached properties share one change handler. Whenever either value changes,
 * it renders the template applied to the content into a new 32 by 32 bitmap, and it clears the
 * overlay while either value is missing. The getters and setters ignore a null target.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shell;

namespace Scout.Studio
{
    public class TaskbarItemOverlay
    {
        #region Constructors

        static TaskbarItemOverlay()
        {
            // The registered names come out as "ScoutContentProperty" and "ScoutTemplateProperty",
            // and neither property has a default value.
            ContentProperty = DependencyProperty.RegisterAttached(
                nameof(Scout) + nameof(ContentProperty),
                typeof(object),
                typeof(TaskbarItemOverlay),
                new PropertyMetadata(OnPropertyChanged));

            TemplateProperty = DependencyProperty.RegisterAttached(
                nameof(Scout) + nameof(TemplateProperty),
                typeof(DataTemplate),
                typeof(TaskbarItemOverlay),
                new PropertyMetadata(OnPropertyChanged));
        }

        #endregion

        #region Fields

        public static readonly DependencyProperty ContentProperty;
        public static readonly DependencyProperty TemplateProperty;

        #endregion

        #region Methods

        public static object GetContent(DependencyObject dependencyObject)
        {
            return dependencyObject?.GetValue(ContentProperty);
        }

        public static void SetContent(DependencyObject dependencyObject, object content)
        {
            dependencyObject?.SetValue(ContentProperty, content);
        }

        public static DataTemplate GetTemplate(DependencyObject dependencyObject)
        {
            return (DataTemplate)dependencyObject?.GetValue(TemplateProperty);
        }

        public static void SetTemplate(DependencyObject dependencyObject, DataTemplate template)
        {
            dependencyObject?.SetValue(TemplateProperty, template);
        }

        private static void OnPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Only a TaskbarItemInfo gets an overlay; on any other object the values are stored
            // but nothing is rendered.
            var item = dependencyObject as TaskbarItemInfo;
            if (item == null)
            {
                return;
            }

            var content = GetContent(item);
            var template = GetTemplate(item);

            if (template == null || content == null)
            {
                item.Overlay = null;
                return;
            }

            // The bitmap is 32 by 32 pixels at 96 DPI, so one device-independent unit is one pixel
            // and the 32 by 32 rectangle arranged below fills it exactly.
            var renderTarget = new RenderTargetBitmap(32, 32, 96, 96, PixelFormats.Default);

            // The ContentControl is never added to a visual tree; arranging it lays out the
            // templated content so that Render has something to draw.
            var renderer = new ContentControl { ContentTemplate = template, Content = content };
            renderer.Arrange(new Rect(0, 0, 32, 32));
            renderTarget.Render(renderer);

            item.Overlay = renderTarget;
        }
        #endregion
    }
}
