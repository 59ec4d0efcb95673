/*
 * Carries request data: a per-instance time zone id, plus login, password, app version and
 * hardware id kept in static fields. Every Request instance therefore reads and writes the same
 * four values. The static setters and the instance property setters write the same fields, so
 * values set once apply to every Request, including ones already built.
 */
using DalviVia.Screening.WebClient.Models;
using System;
using System.Web;

namespace DalviVia.WebService
{
    public class Request
    {
        #region Private Fields

        /// <summary>
        /// Static, so a value set through any instance or the static setters is seen by all
        /// instances.
        /// </summary>
        private static string _login;

        private static string _password;

        private static string _appVersion;
        private static string _hardwareId;

        #endregion

        #region Public Properties

        /// <summary>
        /// Set once in the constructor from the local time zone; a later change to that zone leaves
        /// an existing instance unchanged.
        /// </summary>
        public string TimeZoneId;

        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                _login = value;
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        public string AppVersion
        {
            get
            {
                return _appVersion;
            }

            set
            {
                _appVersion = value;
            }
        }

        public string HardwareId
        {
            get
            {
                return _hardwareId;
            }

            set
            {
                _hardwareId = value;
            }
        }

        #endregion

        public Request()
        {
            TimeZoneId = TimeZoneInfo.Local.Id;
        }

        #region Public methods

        public static void SetRequestLoginPassword(string login, string password)
        {
            _login = login;
            _password = password;
        }

        public static void SetRequestData(string hardwareId, string appVersion)
        {
            _hardwareId = hardwareId;
            _appVersion = appVersion;
        }
        #endregion
    }
}
