/*
 * Holds the ad network and promo entries read from one application XML element. DownloadImages
 * then starts image fetches for only the enabled entries.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System;

namespace Assets.Scripts.Common.Environment
{
    public class ApplicationSettings 
    {
        public List<PromoItem> PromoItems;
        public AdNetworks AdNetwork;

        public ApplicationSettings()
        {
            PromoItems = new List<PromoItem>();
        }

        public ApplicationSettings(XElement element)
        {
            // Enum.Parse throws if the network attribute is missing or is not an AdNetworks name,
            // and that exception leaves the constructor.
            AdNetwork = (AdNetworks)Enum.Parse(typeof(AdNetworks), element.Attribute("network").Value);
            PromoItems = new List<PromoItem>();

            // A child element that fails to parse as a PromoItem ends the loop. Items added before
            // it stay and later ones are dropped.
            try
            {
                var items = element.Elements();
                foreach (var item in items)
                {
                    PromoItems.Add(new PromoItem(item));
                }
            } catch(Exception)
            {
                
            }
        }

        public void DownloadImages()
        {
            foreach (var item in PromoItems)
            {
                if (item.Enabled)
                {
                    item.DownloadImage();
                }
            }
        }
    }
}
