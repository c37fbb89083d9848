/*
 * A list cell that shows Age and Location from its bindable properties in two stacked labels,
 * filling the labels when the binding context changes.
 */
using System;

using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    public class MailItemCell : ViewCell
    {

        public static readonly BindableProperty NameProperty = BindableProperty.Create(
            "Name", typeof(String), typeof(MailItemCell), "Name");

        /// <summary>
        /// Barcode is stored in the bindable property registered as "Name", whose default value is
        /// the string "Name".
        /// </summary>
        public string Barcode
        {
            get
            {
                return (string)GetValue(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        /// <summary>
        /// Age defaults to 0, and Location defaults to the string "Location" until set.
        /// </summary>
        public static readonly BindableProperty AgeProperty = BindableProperty.Create(
            "Age", typeof(int), typeof(MailItemCell), 0);

        public int Age
        {
            get
            {
                return (int)GetValue(AgeProperty);
            }
            set
            {
                SetValue(AgeProperty, value);
            }
        }

        public static readonly BindableProperty LocationProperty = BindableProperty.Create(
            "Location", typeof(string), typeof(MailItemCell), "Location");

        public string Location
        {
            get
            {
                return (string)GetValue(LocationProperty);
            }
            set
            {
                SetValue(LocationProperty, value);
            }
        }

        private Label nameLabel;
        private Label ageLabel;
        private Label locationLabel;

        public MailItemCell()
        {
            ageLabel = new Label();
            locationLabel = new Label();
            // The age label sits above the location label; Barcode isn't displayed.
            View = new StackLayout { Children = { ageLabel, locationLabel } };
        }
        /// <summary>
        /// Labels are filled only while a binding context is set.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
            {
                // Values are copied once here, so setting Age or Location later doesn't change the
                // labels until the binding context changes again.
                ageLabel.Text = Age.ToString();
                locationLabel.Text = Location;
            }
        }


    }

}
