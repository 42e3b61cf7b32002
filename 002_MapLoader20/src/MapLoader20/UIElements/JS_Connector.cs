/*
 * A COM-visible, late-bound object that lets a caller build a purchase request field by field and
 * then hand it to the owning PageShop. Each setBuyParameter call can reset the record, set one
 * named field, and submit. Fields go either to the main record or to the cross-selling child
 * opened last. The remaining methods log and forward straight to the owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using MapLoader20;
using System.Security.Permissions;
using System.Reflection;

namespace MapLoader20.UIElements
{
	/// <summary>
	/// AutoDispatch exposes members only through IDispatch, so callers bind by name at run time.
	/// The permission demand requires every caller in the stack to hold full trust.
	/// </summary>
	[
        ComVisible(true),
        ClassInterfaceAttribute(ClassInterfaceType.AutoDispatch),
        PermissionSet(SecurityAction.Demand, Name = "FullTrust")
    ]
	public class JS_Connector
	{
        /// <summary>
        /// Receives every forwarded call and every purchase check. It is not checked for null.
        /// </summary>
        PageShop _owner;

        public JS_Connector(PageShop owner) 
        {
            _owner = owner;
        }

        /// <summary>
        /// Holds the data for one item. The main record keeps its cross-selling items as nested
        /// records of the same type. Children are filled only with per-item fields, never with
        /// _feature or further cross-selling entries.
        /// </summary>
        public class BuyParamRecord
        {
            public string _feature;
            public string _lmaid;
            public string _name;
            public string _uri;
            public Int64  _filesize;

            public string _zip_uri;
            public Int64  _zip_size;
            public Int64  _zip_content_size;

            public List < string > _parent_ids    = new List < string > ();
            public List < UInt32 > _package_ids   = new List < UInt32 > ();
            public List < BuyParamRecord > _cross_selling = new List < BuyParamRecord > ();
        }

        /// <summary>
        /// Stays null until a call sets flag bit 1. The first call that passes a name must
        /// therefore include that bit.
        /// </summary>
        BuyParamRecord _buy_parameter;
        public BuyParamRecord buy_parameter
        {
            get { return _buy_parameter; }
        }

        /// <summary>
        /// While set, per-item fields go to this child. It is cleared by flag bit 1, by flag bit 2,
        /// or replaced by the next cross_selling_lmaid.
        /// </summary>
        BuyParamRecord _current_cross_selling_record = null;

        /// <summary>
        /// Bit 1 of flags starts a fresh record, and bit 2 submits it after the field is applied.
        /// Both bits may be set in one call: reset, set the field, then buy. The return is 0 unless
        /// a submit happens, in which case it is BuySelected's result.
        /// </summary>
        public int setBuyParameter( string name, string value, int flags)
        {
            Program.Log_Info( MethodBase.GetCurrentMethod(), "JS_Connector.setBuyParameter: name:{0} value:{1} flags:{2}"
                , name
                , value
                , flags
                );
            // While the owner reports a purchase in progress, the whole call is ignored, so the
            // record cannot change under it.
            if(_owner.Purchasing)
            {
                return 0;
            }
            // Clearing the child pointer here makes the next fields land on the new main record.
            if((flags & 1) != 0)
            {
                _buy_parameter = new BuyParamRecord();
                _current_cross_selling_record = null;
            }
            if( ! String.IsNullOrEmpty( name))
            {
                // Unrecognised names match no case and are silently dropped.
                switch( name)
                {
                    // feature and lmaid always go to the main record, even while a cross-selling
                    // child is open.
                    case "feature":
                        _buy_parameter._feature = value;
                    break;

                    case "lmaid":
                        _buy_parameter._lmaid = value.Trim();
                    break;

                    case "name":
                        if(_current_cross_selling_record != null)
                        {
                            _current_cross_selling_record._name = value;
                        }
                        else
                        {
                            _buy_parameter._name = value;
                        }
                    break;
                    
                    case "uri":
                        if(_current_cross_selling_record != null)
                        {
                            _current_cross_selling_record._uri = value;
                        }
                        else
                        {    
                            _buy_parameter._uri = value;
                        }
                    break;

                    case "filesize":
                        if(_current_cross_selling_record != null)
                        {
                            // The numeric fields throw if the trimmed text is not a whole number
                            // that fits in Int64, for example "12kb".
                            _current_cross_selling_record._filesize = Convert.ToInt64( value.Trim());
                        }
                        else
                        {
                            _buy_parameter._filesize = Convert.ToInt64( value.Trim());
                        }
                    break;

                    case "mm_zip":
                        if(_current_cross_selling_record != null)
                        {
                            _current_cross_selling_record._zip_uri = value;
                        }
                        else
                        {     
                           _buy_parameter._zip_uri = value;
                        }
                    break;

                    case "mm_zip_size":
                        if(_current_cross_selling_record != null)
                        {
                            _current_cross_selling_record._zip_size = Convert.ToInt64( value.Trim());
                        }
                        else
                        {    
                    _buy_parameter._zip_size = Convert.ToInt64( value.Trim());
                        }
                    break;

                    case "mm_need_size":
                        if(_current_cross_selling_record != null)
                        {
                            _current_cross_selling_record._zip_content_size = 
                                Convert.ToInt64( value.Trim());
                        }
                        else
                        {
                            _buy_parameter._zip_content_size = 
                                Convert.ToInt64( value.Trim());
                        }
                    break;  

                    case "package_id":
                        if(_current_cross_selling_record != null)
                        {
                            // Ids are appended, so repeated calls accumulate entries and
                            // duplicates are kept.
                            _current_cross_selling_record._package_ids.Add( versionid_2_id( value));
                        }
                        else
                        {    
                            _buy_parameter._package_ids.Add( versionid_2_id( value));
                        }
                    break;
                    
                    case "exclude_lmaid":
                        if(_current_cross_selling_record != null)
                        {
                            _current_cross_selling_record._parent_ids.Add( value.Trim());
                        }
                        else
                        {    
                            _buy_parameter._parent_ids.Add( value.Trim());
                        }
                    break;  

                    // The child is added to the list at once, and later name, uri and size calls
                    // fill it in place.
                    case "cross_selling_lmaid":
                        {
                            _current_cross_selling_record = new BuyParamRecord();
                            _current_cross_selling_record._lmaid = value.Trim();
                            _buy_parameter._cross_selling.Add( _current_cross_selling_record);
                        }
                    break;

                }
            }
            // Submission is checked after the field step, so the last field can travel in the same
            // call as the buy.
            if( (flags &2) != 0)
            {
                _current_cross_selling_record = null;
                return _owner.BuySelected();
            }
            return 0;
        }

        /// <summary>
        /// Trims the text and drops its first character if it has more than one. For example, "
        /// v123 " becomes "123" and then 123. A single character such as "7" is kept whole.
        /// Convert.ToUInt32 throws on a negative or non-numeric remainder.
        /// </summary>
        UInt32 versionid_2_id( string version_id)
        {
            string tmp = version_id.Trim();
            if( tmp.Length > 1) // remove 1st char which should be 'v'
            {
                 tmp = tmp.Substring( 1);
            }
            return Convert.ToUInt32( tmp);
        }
 
        /// <summary>
        /// Passes the value through unchanged.
        /// </summary>
        public void DownloadPurchased( int download)
        {
            _owner.DownloadPurchased( download);
        }

        public void GoHome()
        {
            // Logs entry and exit around the owner call, so the log shows whether GoHome returned.
            Program.Log_Info( MethodBase.GetCurrentMethod(), "Enter", null);
            _owner.GoHome();
            Program.Log_Info( MethodBase.GetCurrentMethod(), "Leave", null);
        }

        public void OnPurchase( int success)
        {
            // Logs the flag before forwarding it unchanged.
            Program.Log_Info( MethodBase.GetCurrentMethod(), "success:{0}", success);
            _owner.OnPurchase( success);
        }
    }
}
