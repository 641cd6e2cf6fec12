/*
 * Loads promo and ad settings for one package id from settings.xml under GameManager.FILE_PATH.
 * When Unity reports a carrier or LAN connection, the file is first refreshed from the remote
 * host, and parsing runs in the download-completed handler. Without a connection, the cached file
 * is parsed at once. The first application element whose id equals the package name is used, and a
 * miss or error falls back to AdMob with no promo items.
 */
using System.Collections.Generic;
using System.Net;
using System.Xml.Linq;
using UnityEngine;
using System.IO;
using System;

namespace Assets.Scripts.Common.Environment 
{
    public class PromoSettingsProvider 
    {
        /// <summary>
        /// Compared with Equals, so case-sensitively, against each application id attribute.
        /// </summary>
        private readonly string _packageName;
        private ApplicationSettings _settings;

        private readonly string filePath;

        private const string FILE_LINK = "http://promo-host.example/_ld/0/4_settings.xml";
        /// <summary>
        /// Becomes true only when a matching application element is parsed; the default fallback
        /// leaves it untouched.
        /// </summary>
        public bool IsSettingsLoaded = false;
        /// <summary>
        /// Set only by DownloadSettingFile. It decides whether LoadSetting also fetches promo
        /// images.
        /// </summary>
        bool internetAvaliable = false;
        public PromoSettingsProvider(string packageName)
        {
            _packageName = packageName;
            filePath = GameManager.FILE_PATH + "/settings.xml";
        }

        /// <summary>
        /// Null until LoadSetting has run. With a connection, that happens only after the async
        /// download ends.
        /// </summary>
        public ApplicationSettings Settings
        {
            get
            {
                return _settings;
            }
        }

        public void DownloadSettingFile()
        { 
            // проверка есть ли интернет, если нет то грузим из файла!!!

            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                internetAvaliable = true;

                WebClient client = new WebClient();
                client.DownloadFileCompleted += DownloadFileCompleted;
                // Overwrites settings.xml; LoadSetting runs when the download ends, whether or not
                // it succeeded.
                // The PROMO_SETTINGS_URL setting, where given, points the download elsewhere.
                client.DownloadFileAsync(new Uri(System.Environment.GetEnvironmentVariable("PROMO_SETTINGS_URL") ?? FILE_LINK), filePath);
            }
            else
            {
                LoadSetting();
            }
        }

        /// <summary>
        /// Parses the file even when the download failed, so a previously cached settings.xml is
        /// used if one exists.
        /// </summary>
        void DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            LoadSetting();
        }

        public void LoadSetting()
        {
            if (File.Exists(filePath))
            {
                try
                {
                    var document = XDocument.Parse(File.ReadAllText(filePath));

                    var applications = document.Descendants("application");

                    foreach (var xElement in applications)
                    {
                        // An application element without an id attribute throws here, and the
                        // catch falls back to defaults, even if a later element would have
                        // matched.
                        if (xElement.Attribute("id").Value.Equals(_packageName))
                        {
                            _settings = new ApplicationSettings(xElement);

                            // Images are fetched only when this load follows a download attempt.
                            if (internetAvaliable)
                            {
                                DownloadImages();
                            }

                            IsSettingsLoaded = true;

                            return;
                        }
                    }

                    // No application element carried this package id.
                    SetDefaultSettings();
                }
                catch (Exception)
                {
                    SetDefaultSettings();
                }

            }
            else
            {
                SetDefaultSettings();
            }  
        }

        public void DownloadImages()
        {
            Settings.DownloadImages();
        }

        /// <summary>
        /// Defaults are AdMob with an empty promo list, and IsSettingsLoaded keeps its current
        /// value.
        /// </summary>
        public void SetDefaultSettings()
        {
            _settings = new ApplicationSettings()
            {
                AdNetwork = AdNetworks.GoogleAdMob,
                PromoItems = new List<PromoItem>()
            };
        }
    }
}
