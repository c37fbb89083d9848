/*
 * Holds the customs answers for one mail item: description, value, contents type and country of
 * origin, plus whether the carrier is FedEx. It also supplies the choice lists for the
 * contents-type and country pickers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using TorneVex.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    public class ItemCustomsDetailsViewModel : BaseViewModel
    {
        MailItem Mail { get; set; }

        bool _IsFedex { get; set; }
        public string Description { get; set; }
        public decimal? ItemValue { get; set; }

        public TorneVex.Types.InternationalContentsType ContentsType { get; set; }
        /// <summary>
        /// Built anew on each read from every enum value except Invalid.
        /// </summary>
        public IEnumerable<TorneVex.Types.InternationalContentsType> ContentsTypes { get => ((TorneVex.Types.InternationalContentsType[])Enum.GetValues(typeof(TorneVex.Types.InternationalContentsType))).Where(m => m != TorneVex.Types.InternationalContentsType.Invalid).ToList(); }


        CountryViewModel _CountryOfOrigin { get; set; }

        public CountryViewModel CountryOfOrigin
        {
            get
            {
                return _CountryOfOrigin;
            }
            set
            {
                _CountryOfOrigin = value;
                OnPropertyChanged(nameof(CountryOfOrigin));
            }
        }
        public IEnumerable<CountryViewModel> Countries
        {
            // Wraps every Country value in a new CountryViewModel on each read.
            get => ((Country[])Enum.GetValues(typeof(Country))).Select(m => new CountryViewModel(m)).ToList();
        }
        /// <summary>
        /// Raises its change notice, so the view follows carrier changes made after construction.
        /// </summary>
        public bool IsFedex { get => _IsFedex; set { _IsFedex = value; OnPropertyChanged(nameof(IsFedex)); } }

        public ItemCustomsDetailsViewModel(MailItem mail, bool isFedex)
        {
            Mail = mail;
            IsFedex = isFedex;
        }
    }
}
