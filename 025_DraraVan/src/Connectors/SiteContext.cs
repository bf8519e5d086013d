/*
 * Pairs a site with a flag for whether its subsites are included, and records when its connection
 * was last checked.
 */
using System;

namespace DraraVan.Connectors {
    public class SiteContext {
        private Site _site;
        private bool _includeSubsites;

	    public Site Site {
            get
            {
                return _site;
            }
        }

	    public bool IncludeSubsites {
            get
            {
                return _includeSubsites;
            }
        }

	    public DateTime LastTestedOn {
            get
            {
                return _lastTestedOn;
            }
        }

        private DateTime _lastTestedOn = DateTime.MinValue;

        public SiteContext(Site site, bool includeSubsites) {
            _site = site;
            _includeSubsites = includeSubsites;
        }

        public bool TestConnection() {
            // The time is stamped before the check, so LastTestedOn moves on even when the test
            // fails or throws; it stays DateTime.MinValue until the first call.
            _lastTestedOn = DateTime.Now;
            return _site.TestConnection(null);
        }
    }
}
