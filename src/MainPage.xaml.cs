/*
 * Edits the vehicle entries of a "handling.meta" XML file through a WPF page. onBrowse builds
 * xmlPath from a folder the user picks, load_handlingMeta parses that file into xmlDoc, and
 * refresh_vehicleList adds one combo item per HandlingData child. When the selection changes,
 * show_vehicle_info copies that child's values into the editor controls, and onSave writes the
 * control values back, optionally backs up the file first, then saves to xmlPath. xmlDoc is null
 * until a load succeeds, and the overlay handlers use that to send the user back to the browse
 * overlay. Each overlay appears on top of overlayGrid, and reset_Overlays hides them all before a
 * new one is shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml;
using System.Media;
using GTAV_Handler.UserControls;
using System.Globalization;

namespace GTAV_Handler {
	// ========================================================================
	public partial class MainPage : Page {
		/// <summary>
		/// Parsed handling file shared by every method here. It is null before the first load and
		/// after a failed load. onBrowse and onErrClose test for null to tell whether a usable
		/// document exists.
		/// </summary>
		private XmlDocument xmlDoc;
		// --------------------------------------------------------------------
		private string stripValToSixDecimals( string str ) {
			// Forces a numeric string to exactly six digits after its first dot, working on the
			// text only and never parsing a number. Longer fractions are truncated, not rounded,
			// shorter ones are padded with zeros, and a string with no dot gets ".000000"
			// appended. For example "1.5" gives "1.500000", "12" gives "12.000000", and "" gives
			// ".000000".
			int dotPos = str.IndexOf(".");

			if ( dotPos != -1 ) {
				string post = str.Substring( dotPos + 1 );

				// A fraction that already has six digits falls through, so the input is returned
				// unchanged.
				if ( post.Length != 6 ) {
					if ( post.Length > 6 ) {
						// Keeps the integer part and the first six fraction digits: "2.7182818"
						// becomes "2.718281", with the final 8 dropped rather than rounded.
						str = str.Substring( 0, dotPos) + "." + post.Substring( 0, 6 );
					} else {
						// Appends one zero per pass until there are six digits, so "0.25" becomes
						// "0.250000".
						while ( post.Length < 6 ) {
							post = post + "0";
						}

						str = str.Substring( 0, dotPos) + "." + post;
					}
				}
			} else {
				// No dot at all, as in an integer like "1500", so a full six-zero fraction is
				// added.
				str = str + ".000000";
			}

			return ( str );
		}
		// --------------------------------------------------------------------
		private void reset_Overlays() {
			// Collapses the backdrop grid and all three overlays. Callers then switch on only the
			// ones they need, so two overlays are never left visible together.
			overlayGrid.Visibility   = Visibility.Collapsed;
			browseOverlay.Visibility = Visibility.Collapsed;
			errOverlay.Visibility    = Visibility.Collapsed;
			infoOverlay.Visibility   = Visibility.Collapsed;
		}
		// --------------------------------------------------------------------
		private void onErrClose( object sender, RoutedEventArgs e ) {
			// Closing an error returns to the main view, unless no document is loaded. In that
			// case nothing else on the page is usable, so the browse overlay is shown again.
			reset_Overlays();

			if ( xmlDoc == null ) {
				overlayGrid.Visibility   = Visibility.Visible;
				browseOverlay.Visibility = Visibility.Visible;
			}
		}
		// --------------------------------------------------------------------
		private void onInfoClose( object sender, RoutedEventArgs e ) {
			reset_Overlays();
			// Moves the list back to its first entry. The selection handler redisplays that entry
			// only when this actually changes the index.
			list.SelectedIndex = 0;
		}
		// ====================================================================
		public MainPage() {
			// Named controls exist only after InitializeComponent, so it must run before any of
			// them is touched below.
			InitializeComponent();
			// Runs before any file can be loaded, ahead of the getVehicleName calls that
			// refresh_vehicleList makes.
			vehicleNames.populateVehicles();
			reset_Overlays();

			// At start no file is loaded, so the page opens with the browse overlay over
			// everything else.
			overlayGrid.Visibility   = Visibility.Visible;
			browseOverlay.Visibility = Visibility.Visible;
			// Sets the upper bound of the mass control before show_vehicle_info ever assigns it a
			// value.
			mass.Maximum             = 100000;
			// Passes the General button as the sender so onCategory opens that panel first. The
			// null event args are never read there.
			onCategory( catGeneralBtn, null );
		}
		// --------------------------------------------------------------------
		private void load_handlingMeta() {
			// Each load starts with a fresh document, so nothing from an earlier file carries
			// over.
			xmlDoc = new XmlDocument();
			// With no resolver, the parser fetches no external resources, such as DTDs, that the
			// file refers to.
			xmlDoc.XmlResolver = null;
			// Clears any overlay that was open, such as the browse overlay, before the outcome
			// decides what to show.
			reset_Overlays();

			try {
				// Throws if the file is missing or is not well-formed XML. Both cases go to the
				// catch below.
				xmlDoc.Load( xmlPath );
			} catch ( Exception exc ) {
				// Setting xmlDoc back to null tells onBrowse to skip the list refresh and tells
				// onErrClose to bring back the browse overlay.
				xmlDoc                     = null;
				errOverlay.UsrCtrl_errTitle = "Read Error!";
				errOverlay.UsrCtrl_errMsg = "There was a problem trying to load the specified 'handling.meta' file.\r\n\r\n" +
				                            "Error Details:\r\n" +
				                            "---\r\n" +
				                            exc.Message;

				// Shows the backdrop with the error panel. Its close button leads to onErrClose.
				overlayGrid.Visibility = Visibility.Visible;
				errOverlay.Visibility  = Visibility.Visible;
			}
		}
		// --------------------------------------------------------------------
		private void onBrowse( object sender, RoutedEventArgs e ) {
			// Only a folder is chosen; the file name is fixed below.
			var dialogBrowse = new System.Windows.Forms.FolderBrowserDialog();
			dialogBrowse.RootFolder  = Environment.SpecialFolder.Desktop;
			dialogBrowse.Description = "Where's 'handling.meta'?";

			System.Windows.Forms.DialogResult dialogResult = dialogBrowse.ShowDialog();
			if ( dialogResult == System.Windows.Forms.DialogResult.OK ) {
				// A folder such as C:\Mods yields C:\Mods\handling.meta. If that file is absent,
				// load_handlingMeta reports a read error.
				xmlPath = dialogBrowse.SelectedPath + @"\handling.meta";
				load_handlingMeta();

				// The list is rebuilt only after a successful load, because refresh_vehicleList
				// queries xmlDoc directly.
				if ( xmlDoc != null ) {
					refresh_vehicleList();
				}
			}
		}
		// --------------------------------------------------------------------
		private void refresh_vehicleList() {
			// Clears first, so entries from a previous file never mix with the new ones.
			list.Items.Clear();

			try {
				// Selects the HandlingData element under the CHandlingDataMgr root. Its children
				// are the per-vehicle entries.
				XmlNode handlingData = xmlDoc.SelectSingleNode( "CHandlingDataMgr/HandlingData" );

				// Each child becomes one item. Its DataContext holds the child's index in
				// ChildNodes, which is how show_vehicle_info and onSave find the entry again. The
				// label comes from vehicleNames.getVehicleName, applied to the text of the child's
				// handlingName element.
				for ( int i = 0; i < handlingData.ChildNodes.Count; i++ ) {
					list.Items.Add( new ComboBoxItem() { 
						Content = vehicleNames.getVehicleName(
							handlingData.ChildNodes[ i ].SelectSingleNode( "handlingName" ).InnerText
						),
						DataContext = i
					} );
				}

				// Selecting the first item fires the selection handler, which fills the editor
				// with that entry.
				list.SelectedIndex = 0;
			} catch {
				errOverlay.UsrCtrl_errTitle = "Query Failure";
				errOverlay.UsrCtrl_errMsg = "Failed to query 'handling.meta' for vehicle listing.\r\n\r\n" +
				                            "Please try again.";

				overlayGrid.Visibility = Visibility.Visible;
				errOverlay.Visibility  = Visibility.Visible;
			}
		}
		// --------------------------------------------------------------------
		private void onVehicleSelection( object sender, SelectionChangedEventArgs e ) {
			// The index is -1 when nothing is selected, for example while the list is being
			// cleared, so there is no entry to show.
			if ( list.SelectedIndex != -1 ) {
				ComboBoxItem selItem = (ComboBoxItem)( list.Items[ list.SelectedIndex ] );
				// The DataContext integer set in refresh_vehicleList is the position of this
				// vehicle among the HandlingData children.
				show_vehicle_info( (int)( selItem.DataContext ) );
			}
		}
		// --------------------------------------------------------------------
		private void show_vehicle_info( int posInXML ) {
			// Every field is cleared first and then filled inside its own try. A missing element
			// or attribute throws a NullReferenceException, which leaves just that field empty
			// instead of stopping the rest. Values go in as the raw attribute strings, except
			// mass, which is parsed.
			XmlNode handlingData = xmlDoc.SelectSingleNode( "CHandlingDataMgr/HandlingData" ).ChildNodes[ posInXML ];

			// ==== GENERAL ======
			try {
				massTxt.IsEnabled  = true;
				mass.IsEnabled     = true;
				// Mass is parsed with the invariant culture, so "1500.000000" reads as 1500
				// whatever the system's decimal separator is.
				mass.Value         = Convert.ToDouble( handlingData.SelectSingleNode( "fMass" ).Attributes[ "value" ].Value, CultureInfo.InvariantCulture );
			} catch {
				// If the element is missing or its text does not parse, mass shows 0 and both mass
				// controls are disabled until an entry with a valid value is shown.
				mass.Value         = 0;
				massTxt.IsEnabled  = false;
				mass.IsEnabled     = false;
			}

			initialDragCoeff.UsrCtrl_fieldValue = "";
			try {
				initialDragCoeff.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fInitialDragCoeff" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			percentSubmerged.UsrCtrl_fieldValue = "";
			try {
				percentSubmerged.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fPercentSubmerged" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			centreOfMassX.UsrCtrl_fieldValue = "";
			centreOfMassY.UsrCtrl_fieldValue = "";
			centreOfMassZ.UsrCtrl_fieldValue = "";
			// The three axes share one try. If "y" is missing, x keeps its value while y and z
			// stay empty.
			try {
				centreOfMassX.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "vecCentreOfMassOffset" ).Attributes[ "x" ].Value;
				centreOfMassY.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "vecCentreOfMassOffset" ).Attributes[ "y" ].Value;
				centreOfMassZ.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "vecCentreOfMassOffset" ).Attributes[ "z" ].Value;
			} catch { /* ignore */ }

			inertiaMultiplierX.UsrCtrl_fieldValue = "";
			inertiaMultiplierY.UsrCtrl_fieldValue = "";
			inertiaMultiplierZ.UsrCtrl_fieldValue = "";
			// Same shared-try rule as the centre-of-mass offset: a failure on one axis leaves the
			// later axes blank.
			try {
				inertiaMultiplierX.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "vecInertiaMultiplier" ).Attributes[ "x" ].Value;
				inertiaMultiplierY.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "vecInertiaMultiplier" ).Attributes[ "y" ].Value;
				inertiaMultiplierZ.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "vecInertiaMultiplier" ).Attributes[ "z" ].Value;
			} catch { /* ignore */ }
			// --------------------------------------------------------------
			driveBiasFront.UsrCtrl_fieldValue = "";
			// Each single-value element below follows the same pattern: it reads the "value"
			// attribute of the named child element.
			try {
				driveBiasFront.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fDriveBiasFront" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			driveInertia.UsrCtrl_fieldValue = "";
			try {
				driveInertia.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fDriveInertia" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			steeringLock.UsrCtrl_fieldValue = "";
			try {
				steeringLock.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSteeringLock" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			// ==== GEARS AND BRAKES =========
			initialDriveGears.UsrCtrl_fieldValue = "";
			try {
				// This value is shown as-is, and onSave writes it back verbatim without the
				// six-decimal form.
				initialDriveGears.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "nInitialDriveGears" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			initialDriveForce.UsrCtrl_fieldValue = "";
			try {
				initialDriveForce.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fInitialDriveForce" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			clutchChangeRateScaleUp.UsrCtrl_fieldValue = "";
			try {
				clutchChangeRateScaleUp.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fClutchChangeRateScaleUpShift" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			clutchChangeRateScaleDown.UsrCtrl_fieldValue = "";
			try {
				clutchChangeRateScaleDown.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fClutchChangeRateScaleDownShift" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			initialDriveMaxFlat.UsrCtrl_fieldValue = "";
			try {
				initialDriveMaxFlat.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fInitialDriveMaxFlatVel" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			brakeForce.UsrCtrl_fieldValue = "";
			try {
				brakeForce.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fBrakeForce" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			brakeBiasFront.UsrCtrl_fieldValue = "";
			try {
				brakeBiasFront.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fBrakeBiasFront" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			handBrakeForce.UsrCtrl_fieldValue = "";
			try {
				handBrakeForce.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fHandBrakeForce" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			// ==== TRACTION =================
			tractionCurveMax.UsrCtrl_fieldValue = "";
			try {
				tractionCurveMax.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fTractionCurveMax" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			tractionCurveMin.UsrCtrl_fieldValue = "";
			try {
				tractionCurveMin.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fTractionCurveMin" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			tractionCurveLateral.UsrCtrl_fieldValue = "";
			try {
				tractionCurveLateral.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fTractionCurveLateral" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			tractionSpringDeltaMax.UsrCtrl_fieldValue = "";
			try {
				tractionSpringDeltaMax.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fTractionSpringDeltaMax" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			lowSpeedTractionLossMult.UsrCtrl_fieldValue = "";
			try {
				lowSpeedTractionLossMult.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fLowSpeedTractionLossMult" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			camberStiffness.UsrCtrl_fieldValue = "";
			try {
				// This element name must match the one onSave writes, or the value is read from
				// one element and saved to another.
				camberStiffness.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fCamberStiffnesss" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			tractionBiasFront.UsrCtrl_fieldValue = "";
			try {
				tractionBiasFront.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fTractionBiasFront" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			tractionLossMult.UsrCtrl_fieldValue = "";
			try {
				tractionLossMult.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fTractionLossMult" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }
			
			// ==== SUSPENSION ===============
			suspensionForce.UsrCtrl_fieldValue = "";
			try {
				suspensionForce.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSuspensionForce" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			suspensionCompDamp.UsrCtrl_fieldValue = "";
			try {
				suspensionCompDamp.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSuspensionCompDamp" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			suspensionReboundDamp.UsrCtrl_fieldValue = "";
			try {
				suspensionReboundDamp.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSuspensionReboundDamp" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			suspensionUpperLimit.UsrCtrl_fieldValue = "";
			try {
				suspensionUpperLimit.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSuspensionUpperLimit" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			suspensionLowerLimit.UsrCtrl_fieldValue = "";
			try {
				suspensionLowerLimit.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSuspensionLowerLimit" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			suspensionRaise.UsrCtrl_fieldValue = "";
			try {
				suspensionRaise.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSuspensionRaise" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			suspensionBiasFront.UsrCtrl_fieldValue = "";
			try {
				suspensionBiasFront.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSuspensionBiasFront" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			// ==== MISC =====================
			antiRollBarForce.UsrCtrl_fieldValue = "";
			try {
				antiRollBarForce.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fAntiRollBarForce" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			antiRollBiasFront.UsrCtrl_fieldValue = "";
			try {
				antiRollBiasFront.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fAntiRollBarBiasFront" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			rollCentreHeightFront.UsrCtrl_fieldValue = "";
			try {
				rollCentreHeightFront.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fRollCentreHeightFront" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			rollCentreHeightRear.UsrCtrl_fieldValue = "";
			try {
				rollCentreHeightRear.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fRollCentreHeightRear" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			collisionDamageMult.UsrCtrl_fieldValue = "";
			try {
				collisionDamageMult.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fCollisionDamageMult" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			weaponDamageMult.UsrCtrl_fieldValue = "";
			try {
				weaponDamageMult.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fWeaponDamageMult" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			deformationDamageMult.UsrCtrl_fieldValue = "";
			try {
				deformationDamageMult.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fDeformationDamageMult" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			engineDamageMult.UsrCtrl_fieldValue = "";
			try {
				engineDamageMult.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fEngineDamageMult" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			petrolTankVolume.UsrCtrl_fieldValue = "";
			try {
				petrolTankVolume.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fPetrolTankVolume" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			oilVolume.UsrCtrl_fieldValue = "";
			try {
				oilVolume.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fOilVolume" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			seatOffsetDistX.UsrCtrl_fieldValue = "";
			seatOffsetDistY.UsrCtrl_fieldValue = "";
			seatOffsetDistZ.UsrCtrl_fieldValue = "";
			// Three separate elements that share one try, so a missing Y leaves both Y and Z
			// blank.
			try {
				seatOffsetDistX.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSeatOffsetDistX" ).Attributes[ "value" ].Value;
				seatOffsetDistY.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSeatOffsetDistY" ).Attributes[ "value" ].Value;
				seatOffsetDistZ.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "fSeatOffsetDistZ" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			monetaryValue.UsrCtrl_fieldValue = "";
			try {
				// Like the gear count, this value is written back verbatim by onSave.
				monetaryValue.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "nMonetaryValue" ).Attributes[ "value" ].Value;
			} catch { /* ignore */ }

			modelFlags.UsrCtrl_fieldValue = "";
			try {
				// The flag fields are stored as element text, not in a "value" attribute, so
				// InnerText is used here and in onSave.
				modelFlags.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "strModelFlags" ).InnerText;
			} catch { /* ignore */ }

			handlingFlags.UsrCtrl_fieldValue = "";
			try {
				handlingFlags.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "strHandlingFlags" ).InnerText;
			} catch { /* ignore */ }

			damageFlags.UsrCtrl_fieldValue = "";
			try {
				damageFlags.UsrCtrl_fieldValue = handlingData.SelectSingleNode( "strDamageFlags" ).InnerText;
			} catch { /* ignore */ }

			// -1 shows no choice. It stays -1 if the element is missing or holds text other than
			// the four known words.
			aiHandling.SelectedIndex = -1;
			try {
				string handling = handlingData.SelectSingleNode( "AIHandling" ).InnerText;

				// The index order TRUCK, AVERAGE, SPORTS_CAR, CRAP must match the combo box's item
				// order and the reverse mapping in onSave.
				if ( handling == "TRUCK" ) {
					aiHandling.SelectedIndex = 0;
				} else if ( handling == "AVERAGE" ) {
					aiHandling.SelectedIndex = 1;
				} else if ( handling == "SPORTS_CAR" ) {
					aiHandling.SelectedIndex = 2;
				} else if ( handling == "CRAP" ) {
					aiHandling.SelectedIndex = 3;
				}
			} catch { /* ignore */ }

			subHandlingData.Text = "";
			try {
				// InnerXml shows the child markup as raw text. onSave writes nothing back from
				// this box.
				subHandlingData.Text = handlingData.SelectSingleNode( "SubHandlingData" ).InnerXml;
			} catch { /* ignore */ }
		}
		// --------------------------------------------------------------------
		private void onCategory( object sender, RoutedEventArgs e ) {
			// Any sender that is not a CategoryButton, including null, leaves the panels as they
			// are.
			CategoryButton btnClicked = sender as CategoryButton;

			if ( btnClicked != null ) {
				// Hides all six panels and enables all six buttons. Then exactly one panel is
				// shown again, chosen by comparing the clicked button's Name.
				catGeneral.Visibility       = Visibility.Collapsed;
				catGeneralBtn.IsEnabled     = true;
				catGearsBrakes.Visibility   = Visibility.Collapsed;
				catGearsBrakesBtn.IsEnabled = true;
				catTraction.Visibility      = Visibility.Collapsed;
				catTractionBtn.IsEnabled    = true;
				catSuspension.Visibility    = Visibility.Collapsed;
				catSuspensionBtn.IsEnabled  = true;
				catMisc.Visibility          = Visibility.Collapsed;
				catMiscBtn.IsEnabled        = true;
				catSubHandling.Visibility   = Visibility.Collapsed;
				catSubHandlingBtn.IsEnabled = true;

				// The active category's button is disabled, so it reads as selected and cannot be
				// clicked again. The name strings must match the button names used here.
				if ( btnClicked.Name == "catGeneralBtn" ) {
					catGeneral.Visibility       = Visibility.Visible;
					catGeneralBtn.IsEnabled     = false;
				}

				if ( btnClicked.Name == "catGearsBrakesBtn" ) {
					catGearsBrakes.Visibility   = Visibility.Visible;
					catGearsBrakesBtn.IsEnabled = false;
				}

				if ( btnClicked.Name == "catTractionBtn" ) {
					catTraction.Visibility      = Visibility.Visible;
					catTractionBtn.IsEnabled    = false;
				}

				if ( btnClicked.Name == "catSuspensionBtn" ) {
					catSuspension.Visibility    = Visibility.Visible;
					catSuspensionBtn.IsEnabled  = false;
				}

				if ( btnClicked.Name == "catMiscBtn" ) {
					catMisc.Visibility          = Visibility.Visible;
					catMiscBtn.IsEnabled        = false;
				}

				if ( btnClicked.Name == "catSubHandlingBtn" ) {
					catSubHandling.Visibility   = Visibility.Visible;
					catSubHandlingBtn.IsEnabled = false;
				}
			}
		}
		// --------------------------------------------------------------------
		private void onSave( object sender, RoutedEventArgs e ) {
			// The backdrop goes up first. Every branch below then shows either the info overlay or
			// the error overlay on top of it.
			overlayGrid.Visibility = Visibility.Visible;
			// The list position doubles as the ChildNodes index, because refresh_vehicleList adds
			// items in child order.
			int vehPos             = list.SelectedIndex;

			if ( vehPos != -1 ) {
				try {
					XmlNode handlingData     = xmlDoc.SelectSingleNode( "CHandlingDataMgr/HandlingData" ).ChildNodes[ vehPos ];
					string errMsg            = "";
					// Backups go in a fixed folder under the user's roaming application data.
					string backupPath        = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + @"\GTA V - Handle Editor\Backups";
					// The en-GB culture fixes the digits and separators of the timestamp. The time
					// part uses dots, so the file name contains no colon.
					string backupFilename    = DateTime.Now.ToString( "yyyy-MM-dd @ HH.mm.ss", CultureInfo.CreateSpecificCulture( "en-GB" ) ) +
					                           " - handling.meta";

					// The backup is written from the in-memory document before any edit is
					// applied. It therefore holds the file as loaded, plus anything saved earlier
					// in this session.
					if ( makeBackup.IsChecked.Value ) {
						try {
							if ( Directory.Exists( backupPath ) == false ) {
								Directory.CreateDirectory( backupPath );
							}
							xmlDoc.Save( backupPath + @"\" + backupFilename );
						} catch ( Exception excBack ) {
							// A failed backup leaves its message in errMsg, which blocks the edits
							// below. Nothing is changed or saved unless the backup succeeded or
							// was turned off.
							errMsg = excBack.Message;
						}
					}

					// The edits below are made to xmlDoc in order. If any element is missing, the
					// outer catch runs, and earlier assignments stay in memory but the file is not
					// saved.
					if ( errMsg == "" ) {
						// The mass number is turned into invariant text and then normalised. For
						// example 1500 becomes "1500", then "1500.000000".
						handlingData.SelectSingleNode( "fMass" ).Attributes[ "value" ].Value                          = stripValToSixDecimals( mass.Value.ToString( CultureInfo.InvariantCulture ) );
						// Text fields go through the same normalisation, which only reshapes the
						// string and does not check that it is numeric.
						handlingData.SelectSingleNode( "fInitialDragCoeff" ).Attributes[ "value" ].Value              = stripValToSixDecimals( initialDragCoeff.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fPercentSubmerged" ).Attributes[ "value" ].Value              = stripValToSixDecimals( percentSubmerged.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "vecCentreOfMassOffset" ).Attributes[ "x" ].Value              = stripValToSixDecimals( centreOfMassX.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "vecCentreOfMassOffset" ).Attributes[ "y" ].Value              = stripValToSixDecimals( centreOfMassY.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "vecCentreOfMassOffset" ).Attributes[ "z" ].Value              = stripValToSixDecimals( centreOfMassZ.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "vecInertiaMultiplier" ).Attributes[ "x" ].Value               = stripValToSixDecimals( inertiaMultiplierX.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "vecInertiaMultiplier" ).Attributes[ "y" ].Value               = stripValToSixDecimals( inertiaMultiplierY.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "vecInertiaMultiplier" ).Attributes[ "z" ].Value               = stripValToSixDecimals( inertiaMultiplierZ.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fDriveBiasFront" ).Attributes[ "value" ].Value                = stripValToSixDecimals( driveBiasFront.UsrCtrl_fieldValue );
						// Written verbatim with no six-decimal padding, unlike the fractional
						// values around it.
						handlingData.SelectSingleNode( "nInitialDriveGears" ).Attributes[ "value" ].Value             = initialDriveGears.UsrCtrl_fieldValue;
						handlingData.SelectSingleNode( "fInitialDriveForce" ).Attributes[ "value" ].Value             = stripValToSixDecimals( initialDriveForce.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fDriveInertia" ).Attributes[ "value" ].Value                  = stripValToSixDecimals( driveInertia.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fClutchChangeRateScaleUpShift" ).Attributes[ "value" ].Value  = stripValToSixDecimals( clutchChangeRateScaleUp.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fClutchChangeRateScaleDownShift" ).Attributes[ "value" ].Value= stripValToSixDecimals( clutchChangeRateScaleDown.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fInitialDriveMaxFlatVel" ).Attributes[ "value" ].Value        = stripValToSixDecimals( initialDriveMaxFlat.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fBrakeForce" ).Attributes[ "value" ].Value                    = stripValToSixDecimals( brakeForce.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fBrakeBiasFront" ).Attributes[ "value" ].Value                = stripValToSixDecimals( brakeBiasFront.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fHandBrakeForce" ).Attributes[ "value" ].Value                = stripValToSixDecimals( handBrakeForce.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSteeringLock" ).Attributes[ "value" ].Value                  = stripValToSixDecimals( steeringLock.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fTractionCurveMax" ).Attributes[ "value" ].Value              = stripValToSixDecimals( tractionCurveMax.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fTractionCurveMin" ).Attributes[ "value" ].Value              = stripValToSixDecimals( tractionCurveMin.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fTractionCurveLateral" ).Attributes[ "value" ].Value          = stripValToSixDecimals( tractionCurveLateral.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fTractionSpringDeltaMax" ).Attributes[ "value" ].Value        = stripValToSixDecimals( tractionSpringDeltaMax.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fLowSpeedTractionLossMult" ).Attributes[ "value" ].Value      = stripValToSixDecimals( lowSpeedTractionLossMult.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fCamberStiffnesss" ).Attributes[ "value" ].Value              = stripValToSixDecimals( camberStiffness.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fTractionBiasFront" ).Attributes[ "value" ].Value             = stripValToSixDecimals( tractionBiasFront.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fTractionLossMult" ).Attributes[ "value" ].Value              = stripValToSixDecimals( tractionLossMult.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSuspensionForce" ).Attributes[ "value" ].Value               = stripValToSixDecimals( suspensionForce.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSuspensionCompDamp" ).Attributes[ "value" ].Value            = stripValToSixDecimals( suspensionCompDamp.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSuspensionReboundDamp" ).Attributes[ "value" ].Value         = stripValToSixDecimals( suspensionReboundDamp.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSuspensionUpperLimit" ).Attributes[ "value" ].Value          = stripValToSixDecimals( suspensionUpperLimit.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSuspensionLowerLimit" ).Attributes[ "value" ].Value          = stripValToSixDecimals( suspensionLowerLimit.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSuspensionRaise" ).Attributes[ "value" ].Value               = stripValToSixDecimals( suspensionRaise.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSuspensionBiasFront" ).Attributes[ "value" ].Value           = stripValToSixDecimals( suspensionBiasFront.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fAntiRollBarForce" ).Attributes[ "value" ].Value              = stripValToSixDecimals( antiRollBarForce.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fAntiRollBarBiasFront" ).Attributes[ "value" ].Value          = stripValToSixDecimals( antiRollBiasFront.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fRollCentreHeightFront" ).Attributes[ "value" ].Value         = stripValToSixDecimals( rollCentreHeightFront.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fRollCentreHeightRear" ).Attributes[ "value" ].Value          = stripValToSixDecimals( rollCentreHeightRear.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fCollisionDamageMult" ).Attributes[ "value" ].Value           = stripValToSixDecimals( collisionDamageMult.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fWeaponDamageMult" ).Attributes[ "value" ].Value              = stripValToSixDecimals( weaponDamageMult.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fDeformationDamageMult" ).Attributes[ "value" ].Value         = stripValToSixDecimals( deformationDamageMult.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fEngineDamageMult" ).Attributes[ "value" ].Value              = stripValToSixDecimals( engineDamageMult.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fPetrolTankVolume" ).Attributes[ "value" ].Value              = stripValToSixDecimals( petrolTankVolume.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fOilVolume" ).Attributes[ "value" ].Value                     = stripValToSixDecimals( oilVolume.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSeatOffsetDistX" ).Attributes[ "value" ].Value               = stripValToSixDecimals( seatOffsetDistX.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSeatOffsetDistY" ).Attributes[ "value" ].Value               = stripValToSixDecimals( seatOffsetDistY.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "fSeatOffsetDistZ" ).Attributes[ "value" ].Value               = stripValToSixDecimals( seatOffsetDistZ.UsrCtrl_fieldValue );
						handlingData.SelectSingleNode( "nMonetaryValue" ).Attributes[ "value" ].Value                 = monetaryValue.UsrCtrl_fieldValue;
						// The three flag strings replace element text directly, matching how
						// show_vehicle_info read them.
						handlingData.SelectSingleNode( "strModelFlags" ).InnerText                                    = modelFlags.UsrCtrl_fieldValue;
						handlingData.SelectSingleNode( "strHandlingFlags" ).InnerText                                 = handlingFlags.UsrCtrl_fieldValue;
						handlingData.SelectSingleNode( "strDamageFlags" ).InnerText                                   = damageFlags.UsrCtrl_fieldValue;
						// This mirrors the mapping in show_vehicle_info. With index -1 the
						// existing AIHandling text is left untouched.
						if ( aiHandling.SelectedIndex == 0 ) {
							handlingData.SelectSingleNode( "AIHandling" ).InnerText                                   = "TRUCK";
						} else if ( aiHandling.SelectedIndex == 1 ) {
							handlingData.SelectSingleNode( "AIHandling" ).InnerText                                   = "AVERAGE";
						} else if ( aiHandling.SelectedIndex == 2 ) {
							handlingData.SelectSingleNode( "AIHandling" ).InnerText                                   = "SPORTS_CAR";
						} else if ( aiHandling.SelectedIndex == 3 ) {
							handlingData.SelectSingleNode( "AIHandling" ).InnerText                                   = "CRAP";
						}
						// Overwrites the file at xmlPath with the whole document, including every
						// earlier edit held in memory.
						xmlDoc.Save( xmlPath );

						// Redisplays the entry from the document, so the fields now show the
						// normalised values that were written.
						ComboBoxItem selItem = (ComboBoxItem)( list.Items[ list.SelectedIndex ] );
						show_vehicle_info( (int)( selItem.DataContext ) );

						infoOverlay.UsrCtrl_infoTitle = "Save successful";

						// The message names the backup's full path only when a backup was actually
						// made.
						if ( makeBackup.IsChecked.Value ) {
							infoOverlay.UsrCtrl_infoMsg = "Your changes were saved and no issues were detected.\r\n\r\n" +
							                              "A backup was also made before the changes were applied.\r\nYou can find it here:\r\n" +
							                              "\"" + backupPath + @"\" + backupFilename + "\"";

						} else {
							infoOverlay.UsrCtrl_infoMsg = "Your changes were saved and no issues were detected.\r\n\r\n" +
							                              "No backup was made as per your request.";
						}

						infoOverlay.Visibility = Visibility.Visible;
					} else {
						// Reached only when the backup step failed. The file on disk is unchanged.
						errOverlay.UsrCtrl_errTitle = "Backup failed";
						errOverlay.UsrCtrl_errMsg = "Failed to generate a backup of your current 'handling.meta' configuration.\r\n" +
						                            "As such, no changes were saved.\r\n\r\n" +
						                            "Error Details:\r\n" +
						                            "---\r\n" +
						                            errMsg;

						errOverlay.Visibility = Visibility.Visible;
					}
				} catch ( Exception exc ) {
					// Covers failures after the backup, such as a missing element or a save error.
					// Any edits already made to xmlDoc remain in memory.
					errOverlay.UsrCtrl_errTitle = "Save error";
					errOverlay.UsrCtrl_errMsg = "An error occured while trying to save your changes.\r\n\r\n" +
					                            "Error Details:\r\n" +
					                            "---\r\n" +
					                            exc.Message;

					errOverlay.Visibility = Visibility.Visible;
				}
			} else {
				// With no entry selected, there is no child to write into.
				errOverlay.UsrCtrl_errTitle = "Nothing selected";
				errOverlay.UsrCtrl_errMsg = "Cannot save changes due to no Vehicle entry selected.\r\n" +
				                            "Please try again.";

				errOverlay.Visibility = Visibility.Visible;
			}
		}
		// --------------------------------------------------------------------
		private void onHyperlink( object sender, RequestNavigateEventArgs e ) {
			// Passes the link's absolute URI to Process.Start. Marking the event handled keeps the
			// page itself from navigating to it.
			if ( e != null ) {
				Process.Start( new ProcessStartInfo( e.Uri.AbsoluteUri ) );
				e.Handled = true;
			}
		}

		// ====================================================================
		private string launchPath     = Path.GetDirectoryName(  Assembly.GetEntryAssembly().Location );
		/// <summary>
		/// Holds the file-name part of the entry assembly's location.
		/// </summary>
		private string launchFilename = Path.GetFileName( Assembly.GetEntryAssembly().Location );
		/// <summary>
		/// Stays empty until onBrowse sets it. load_handlingMeta reads from this path and onSave
		/// writes to it.
		/// </summary>
		private string xmlPath        = "";
	}
}
