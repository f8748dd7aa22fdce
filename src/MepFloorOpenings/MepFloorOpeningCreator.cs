/*
 * Finds where ducts, cable trays and pipes pass through floors and turns each crossing into an
 * opening record appended to one shared linked list. CollectOpenings runs three passes in a fixed
 * order: ducts, then cable trays, then pipes. Each pass shows its own progress window, searches
 * every non-null document held by the base class for floors the element intersects, and hands the
 * distinct floors for that element to CreateOpenings. CreateOpenings intersects the element's line
 * with each floor and builds one rectangular or circular opening per crossing point, sized from
 * the element and from extension values in the shared page data. A failure or a cancel ends the
 * run with false, and openings already added stay in the list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using OpeningFramework;
using WelviVio.ProgressBar;
using HYCodeBase.WinForm;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using HYOpeningCommon.Public;
using HYRGeometry;
using BraleTec.Public;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Assist;

namespace MepFloorOpenings
{
    /// <summary>
    /// Specialises the floor-opening base for MEP curves; the documents searched and the owner
    /// window both live in the base class.
    /// </summary>
    class MepFloorOpeningCreator : FloorOpeningCreatorBase
    {
        public MepFloorOpeningCreator(ref List<Document> documents, WindowHandle parentWindow)
            : base(ref documents, parentWindow)
        {
        }
        /// <summary>
        /// Returns true only when all three passes finish. A false from one pass skips the passes
        /// after it, so a cancel during ducts means no tray or pipe is processed. Openings from
        /// finished passes, and from the part of the failed pass already done, stay in the list.
        /// </summary>
        public override bool CollectOpenings(MEPData mepData, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            if (!this.CollectDuctOpenings(mepData.m_lstDuct, mepData.m_lstInfos, ref openings, document))
            {
                return false;
            }
            if (!this.CollectCableTrayOpenings(mepData.m_lstCableTray, mepData.m_lstInfos, ref openings, document))
            {
                return false;
            }
            if (!this.CollectPipeOpenings(mepData.m_lstPipe, mepData.m_lstInfos, ref openings, document))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Walks the ducts one at a time, gathering the floors each one crosses in all searched
        /// documents and building their openings before moving on. Returns false on cancel, on a
        /// CreateOpenings failure or on an exception, and true once every duct is done.
        /// </summary>
        private bool CollectDuctOpenings(List<Duct> ducts, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            // The bar's maximum is the duct count, and it advances once per duct on either branch
            // below, so with 10 ducts it reaches 10 at the end of a full run.
            ProgressBarForm progressBarForm = new ProgressBarForm(ducts.Count, ProgressBarStyle.Blocks, true);
            try
            {
                progressBarForm.Text = StringLookup.GetString(2134);
                progressBarForm.ShowInTaskbar = false;
                // Show is modeless, so the loop keeps running and can poll m_stopTag on the form
                // after each duct.
                progressBarForm.Show(this.ParentWindow);
                List<Floor> floors = new List<Floor>();
                List<Floor> foundFloors = new List<Floor>();
                // floors and floorIds are reused for every duct and are cleared only after a duct
                // whose floors were processed; when nothing was found they are already empty,
                // since both are filled together.
                List<ElementId> floorIds = new List<ElementId>();
                foreach (Duct duct in ducts)
                {
                    // Every non-null document is searched, so one duct may match floors in several
                    // documents, and all of them go to CreateOpenings in a single call.
                    foreach (Document doc in this.Documents)
                    {
                        if (doc != null)
                        {
                            foundFloors = ModelHelper.GeometryHelper.FindIntersectingElements<Floor>(duct, doc, BuiltInCategory.OST_Floors);
                            if (foundFloors != null)
                            {
                                foreach (Floor floor in foundFloors)
                                {
                                    // A floor whose id is already listed is skipped, so each id
                                    // gets openings once per duct, even if the searches return it
                                    // more than once.
                                    if (!floorIds.Contains(floor.Id))
                                    {
                                        floors.Add(floor);
                                        floorIds.Add(floor.Id);
                                    }
                                }
                            }
                        }
                    }
                    // A duct that hits no floor only advances the bar, and the cancel flag is
                    // checked after it as after a duct that hit a floor.
                    if (floors.Count == 0)
                    {
                        progressBarForm.RefreshProgressBar();
                        if (progressBarForm.m_stopTag)
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                    }
                    else
                    {
                        // A false here aborts the whole pass, not just this duct. CreateOpenings
                        // gets the single document passed to CollectOpenings, not the document the
                        // floor was found in.
                        if (!this.CreateOpenings(floors, duct, pointSorts, ref openings, document))
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                        // Cleared before the next duct so one duct's floors never get openings for
                        // the next duct.
                        floors.Clear();
                        floorIds.Clear();
                        progressBarForm.RefreshProgressBar();
                        // On cancel the window is disposed, and openings gathered so far stay in
                        // the list.
                        if (progressBarForm.m_stopTag)
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                    }
                }
                // Reached only when the loop ran to the end without cancel or failure; an empty
                // duct list gets here at once and returns true with nothing added.
                progressBarForm.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                // An exception from the floor search or the progress form closes the window, is
                // logged and ends the pass with false; openings already added are kept.
                progressBarForm.Dispose();
                ExceptionLog.WriteLog(ex.Message, true);
                return false;
            }
        }
        /// <summary>
        /// Same loop as the duct pass, with its own window title, applied to cable trays;
        /// CreateOpenings turns each tray crossing into a rectangular opening.
        /// </summary>
        private bool CollectCableTrayOpenings(List<CableTray> cableTrays, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            ProgressBarForm progressBarForm = new ProgressBarForm(cableTrays.Count, ProgressBarStyle.Blocks, true);
            try
            {
                progressBarForm.Text = StringLookup.GetString(2154);
                progressBarForm.ShowInTaskbar = false;
                progressBarForm.Show(this.ParentWindow);
                List<Floor> floors = new List<Floor>();
                List<Floor> foundFloors = new List<Floor>();
                List<ElementId> floorIds = new List<ElementId>();
                foreach (CableTray cableTray in cableTrays)
                {
                    foreach (Document doc in this.Documents)
                    {
                        if (doc != null)
                        {
                            foundFloors = ModelHelper.GeometryHelper.FindIntersectingElements<Floor>(cableTray, doc, BuiltInCategory.OST_Floors);
                            if (foundFloors != null)
                            {
                                foreach (Floor floor in foundFloors)
                                {
                                    if (!floorIds.Contains(floor.Id))
                                    {
                                        floors.Add(floor);
                                        floorIds.Add(floor.Id);
                                    }
                                }
                            }
                        }
                    }
                    if (floors.Count == 0)
                    {
                        progressBarForm.RefreshProgressBar();
                        if (progressBarForm.m_stopTag)
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                    }
                    else
                    {
                        // As in the duct pass, one failing tray ends this pass, and the pipe pass
                        // then never runs.
                        if (!this.CreateOpenings(floors, cableTray, pointSorts, ref openings, document))
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                        floors.Clear();
                        floorIds.Clear();
                        progressBarForm.RefreshProgressBar();
                        // Cancel is seen after every tray, as in the duct pass.
                        if (progressBarForm.m_stopTag)
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                    }
                }
                progressBarForm.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                progressBarForm.Dispose();
                ExceptionLog.WriteLog(ex.Message, true);
                return false;
            }
        }
        /// <summary>
        /// Last of the three passes, run only if both the duct pass and the tray pass finished.
        /// CreateOpenings turns pipe crossings into circular openings, or into square ones when the
        /// size switch in the page data applies.
        /// </summary>
        private bool CollectPipeOpenings(List<Pipe> pipes, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            ProgressBarForm progressBarForm = new ProgressBarForm(pipes.Count, ProgressBarStyle.Blocks, true);
            try
            {
                progressBarForm.Text = StringLookup.GetString(2178);
                progressBarForm.ShowInTaskbar = false;
                progressBarForm.Show(this.ParentWindow);
                List<Floor> floors = new List<Floor>();
                List<Floor> foundFloors = new List<Floor>();
                List<ElementId> floorIds = new List<ElementId>();
                foreach (Pipe pipe in pipes)
                {
                    foreach (Document doc in this.Documents)
                    {
                        if (doc != null)
                        {
                            foundFloors = ModelHelper.GeometryHelper.FindIntersectingElements<Floor>(pipe, doc, BuiltInCategory.OST_Floors);
                            if (foundFloors != null)
                            {
                                foreach (Floor floor in foundFloors)
                                {
                                    if (!floorIds.Contains(floor.Id))
                                    {
                                        floors.Add(floor);
                                        floorIds.Add(floor.Id);
                                    }
                                }
                            }
                        }
                    }
                    if (floors.Count == 0)
                    {
                        progressBarForm.RefreshProgressBar();
                        if (progressBarForm.m_stopTag)
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                    }
                    else
                    {
                        // A false here ends the run; openings from ducts and trays stay in the
                        // list.
                        if (!this.CreateOpenings(floors, pipe, pointSorts, ref openings, document))
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                        floors.Clear();
                        floorIds.Clear();
                        progressBarForm.RefreshProgressBar();
                        // Cancel is seen after every pipe, as in the duct pass.
                        if (progressBarForm.m_stopTag)
                        {
                            progressBarForm.Dispose();
                            return false;
                        }
                    }
                }
                progressBarForm.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                progressBarForm.Dispose();
                ExceptionLog.WriteLog(ex.Message, true);
                return false;
            }
        }
        /// <summary>
        /// Builds the openings for one MEP element against the floors it crosses, appending them in
        /// floor order and then point order. Returns false when the element yields no line or on an
        /// exception, which makes the calling pass stop. A point that FillOpeningParameters rejects
        /// is skipped without failing.
        /// </summary>
        private bool CreateOpenings(List<Floor> floors, Element cutElement, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            try
            {
                // The line is read through the passed document, whichever document the floors came
                // from. A missing line fails the element rather than skipping it.
                Line line = ModelHelper.GeometryHelper.GetCurveLine(cutElement, document);
                if (line == null)
                {
                    return false;
                }
                foreach (Floor floor in floors)
                {
                    // A floor can give several points, and each non-null point becomes its own
                    // opening.
                    List<XYZ> points = CommonInterface.GetCvIntersect2FloorPoints(line, floor);
                    if (points != null)
                    {
                        foreach (XYZ point in points)
                        {
                            if (point != null)
                            {
                                OpeningData.OpeningParameters openingParameters = new OpeningData.OpeningParameters();
                                DbOpeningBase dbOpeningBase = null;
                                OpeningProfileBase openingProfileBase = null;
                                // The kind of opening follows the element's runtime type: ducts
                                // choose rectangular or circular by shape, cable trays are always
                                // rectangular, and pipes start circular.
                                if (cutElement is Duct)
                                {
                                    // A duct goes rectangular when the display string of its width
                                    // parameter differs from the looked-up text, and circular when
                                    // the two match. The test compares formatted text, not a
                                    // number.
                                    if ((cutElement as Duct).get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsValueString() != StringLookup.GetString(566))
                                    {
                                        dbOpeningBase = new DbRectFloorOpening();
                                        // When FillOpeningParameters returns false, continue moves
                                        // on to the next point and nothing is appended for this
                                        // one.
                                        if (!ModelHelper.GeometryHelper.FillOpeningParameters(ref dbOpeningBase, ref openingParameters, point, floor, cutElement, pointSorts, OpeningProfileBase.FloorPageData, document))
                                        {
                                            continue;
                                        }
                                        openingProfileBase = new OpeningProfileRect();
                                        OpeningProfileRect openingProfileRect = openingProfileBase as OpeningProfileRect;
                                        // Cut size and plan angle come from what
                                        // FillOpeningParameters wrote into openingParameters, so
                                        // these lines must follow that call.
                                        openingProfileRect.m_cutHeight = openingParameters.CutHeight;
                                        openingProfileRect.m_cutWidth = openingParameters.CutWidth;
                                        openingProfileRect.m_cutElement = cutElement;
                                        openingProfileRect.m_angle = openingParameters.PlanAngle;
                                        // The duct extension and the combine tolerance are stored
                                        // in millimetres and converted to feet before use; a
                                        // DuctValue of 50 gives about 0.164 ft. A value that
                                        // cannot convert throws, and the catch makes
                                        // CreateOpenings return false.
                                        openingParameters.ExtendDist = AssistFunc.mmToFeet(Convert.ToDouble(OpeningProfileBase.FloorPageData.DuctValue));
                                        openingParameters.CombineTolerance = AssistFunc.mmToFeet(Convert.ToDouble(OpeningProfileBase.PublicPageData.combineTolerance));
                                        // ApplyExtension gets the profile first, and BuildOpening
                                        // then uses the profile as ApplyExtension left it,
                                        // together with the parameters set just above.
                                        ModelHelper.GeometryHelper.ApplyExtension(ref openingProfileBase, openingParameters);
                                        ModelHelper.GeometryHelper.BuildOpening(openingParameters, ref dbOpeningBase, openingProfileBase);
                                    }
                                    else
                                    {
                                        // Circular duct: the same steps as the rectangular case,
                                        // but the profile carries only the cut diameter and no
                                        // plan angle.
                                        dbOpeningBase = new DbCircleFloorOpening();
                                        if (!ModelHelper.GeometryHelper.FillOpeningParameters(ref dbOpeningBase, ref openingParameters, point, floor, cutElement, pointSorts, OpeningProfileBase.FloorPageData, document))
                                        {
                                            continue;
                                        }
                                        openingProfileBase = new OpeningProfileCircle();
                                        OpeningProfileCircle openingProfileCircle = openingProfileBase as OpeningProfileCircle;
                                        openingProfileCircle.m_dCutDiameter = openingParameters.CutDiameter;
                                        openingProfileCircle.m_cutElement = cutElement;
                                        openingParameters.ExtendDist = AssistFunc.mmToFeet(Convert.ToDouble(OpeningProfileBase.FloorPageData.DuctValue));
                                        openingParameters.CombineTolerance = AssistFunc.mmToFeet(Convert.ToDouble(OpeningProfileBase.PublicPageData.combineTolerance));
                                        ModelHelper.GeometryHelper.ApplyExtension(ref openingProfileBase, openingParameters);
                                        ModelHelper.GeometryHelper.BuildOpening(openingParameters, ref dbOpeningBase, openingProfileBase);
                                        // transValue is the diameter from which a round opening is
                                        // swapped for a square one. double.Parse throws on text
                                        // that is not a number, and the catch turns that into
                                        // false.
                                        double transValue = AssistFunc.mmToFeet(double.Parse(OpeningProfileBase.PublicPageData.transValue));
                                        // The swap happens only when checkTrans is 1 and the
                                        // threshold is at most the profile's diameter as it stands
                                        // after ApplyExtension and BuildOpening. For example, a
                                        // transValue of 200 mm is about 0.656 ft, so a 0.7 ft
                                        // diameter becomes a 0.7 by 0.7 ft square while a 0.6 ft
                                        // diameter stays round.
                                        if (OpeningProfileBase.PublicPageData.checkTrans == 1 && Geometry.Lessthan_Or_Equal(transValue, openingProfileCircle.m_dCutDiameter))
                                        {
                                            // The circular record built above is dropped. The new
                                            // rectangular record is filled by hand instead of
                                            // through BuildOpening, so each field it carries is
                                            // copied from openingParameters or from the circle
                                            // profile.
                                            dbOpeningBase = new DbRectFloorOpening();
                                            OpeningProfileRect squareProfile = new OpeningProfileRect();
                                            // The square's side equals the circle's diameter, so
                                            // the square encloses the round cut.
                                            squareProfile.m_cutHeight = squareProfile.m_cutWidth = openingProfileCircle.m_dCutDiameter;
                                            squareProfile.m_cutElement = cutElement;
                                            dbOpeningBase.m_profile = squareProfile;
                                            dbOpeningBase.m_strCutElementId = openingParameters.CutElementId;
                                            dbOpeningBase.m_strCutUniqueId = openingParameters.CutUniqueId;
                                            ModelHelper.GeometryHelper.UpdateHostInfo(ref dbOpeningBase, document);
                                            // Direction, penetration thickness and position come
                                            // from the circle profile after ApplyExtension and
                                            // BuildOpening have worked on it, so the square keeps
                                            // the round opening's placement.
                                            dbOpeningBase.m_profile.m_directionCutObj = openingProfileBase.m_directionCutObj;
                                            dbOpeningBase.m_profile.m_directionProfile = openingProfileBase.m_directionProfile;
                                            dbOpeningBase.m_profile.m_dPenetrationThickness = openingProfileBase.m_dPenetrationThickness;
                                            dbOpeningBase.m_profile.m_position = openingProfileBase.m_position;
                                            // Unlike in the pipe branch, no pole size text is set
                                            // for a converted duct opening.
                                            dbOpeningBase.m_strSpecialty = OpeningProfileBase.PublicPageData.strPoleType;
                                            dbOpeningBase.m_dHostWidth = openingParameters.HostWidth;
                                            dbOpeningBase.m_eCutObject = openingParameters.CutObjectType;
                                            dbOpeningBase.m_eHostObject = openingParameters.HostObjectType;
                                            dbOpeningBase.m_eSpeciality = openingParameters.Speciality;
                                            dbOpeningBase.m_strAxisX = openingParameters.AxisX;
                                            dbOpeningBase.m_strAxisY = openingParameters.AxisY;
                                            dbOpeningBase.m_strCutElementId = openingParameters.CutElementId;
                                            dbOpeningBase.m_strCutUniqueId = openingParameters.CutUniqueId;
                                            dbOpeningBase.m_strFloorPlan = openingParameters.FloorPlan;
                                            dbOpeningBase.m_strGuid = Guid.NewGuid().ToString();
                                            dbOpeningBase.m_strHostUniqueId = openingParameters.HostUniqueId;
                                        }
                                    }
                                }
                                else if (cutElement is CableTray)
                                {
                                    // Cable trays follow the same steps as a rectangular duct,
                                    // except for the extension value they read.
                                    dbOpeningBase = new DbRectFloorOpening();
                                    if (!ModelHelper.GeometryHelper.FillOpeningParameters(ref dbOpeningBase, ref openingParameters, point, floor, cutElement, pointSorts, OpeningProfileBase.FloorPageData, document))
                                    {
                                        continue;
                                    }
                                    openingProfileBase = new OpeningProfileRect();
                                    OpeningProfileRect openingProfileRect = openingProfileBase as OpeningProfileRect;
                                    openingProfileRect.m_cutHeight = openingParameters.CutHeight;
                                    openingProfileRect.m_cutWidth = openingParameters.CutWidth;
                                    openingProfileRect.m_cutElement = cutElement;
                                    openingProfileRect.m_angle = openingParameters.PlanAngle;
                                    // Trays read CableTrayValue instead of DuctValue; both are
                                    // millimetres converted to feet.
                                    openingParameters.ExtendDist = AssistFunc.mmToFeet(Convert.ToDouble(OpeningProfileBase.FloorPageData.CableTrayValue));
                                    openingParameters.CombineTolerance = AssistFunc.mmToFeet(Convert.ToDouble(OpeningProfileBase.PublicPageData.combineTolerance));
                                    ModelHelper.GeometryHelper.ApplyExtension(ref openingProfileBase, openingParameters);
                                    ModelHelper.GeometryHelper.BuildOpening(openingParameters, ref dbOpeningBase, openingProfileBase);
                                }
                                else if (cutElement is Pipe)
                                {
                                    // Pipes start as circular openings; the square swap further
                                    // down may replace the record.
                                    dbOpeningBase = new DbCircleFloorOpening();
                                    if (!ModelHelper.GeometryHelper.FillOpeningParameters(ref dbOpeningBase, ref openingParameters, point, floor, cutElement, pointSorts, OpeningProfileBase.FloorPageData, document))
                                    {
                                        continue;
                                    }
                                    openingProfileBase = new OpeningProfileCircle();
                                    OpeningProfileCircle openingProfileCircle = openingProfileBase as OpeningProfileCircle;
                                    openingProfileCircle.m_dCutDiameter = openingParameters.CutDiameter;
                                    openingProfileCircle.m_cutElement = cutElement;
                                    // The pipe extension depends on the cut diameter through
                                    // GetExtendDist and is treated as millimetres. Ducts and trays
                                    // instead use one fixed value per category.
                                    double extendDist = OpeningProfileBase.GetExtendDist(openingParameters.CutDiameter, OpeningProfileBase.FloorPageData);
                                    openingParameters.ExtendDist = AssistFunc.mmToFeet(extendDist);
                                    openingParameters.CombineTolerance = AssistFunc.mmToFeet(Convert.ToDouble(OpeningProfileBase.PublicPageData.combineTolerance));
                                    ModelHelper.GeometryHelper.ApplyExtension(ref openingProfileBase, openingParameters);
                                    ModelHelper.GeometryHelper.BuildOpening(openingParameters, ref dbOpeningBase, openingProfileBase);
                                    // Same threshold test as for round ducts.
                                    double transValue = AssistFunc.mmToFeet(double.Parse(OpeningProfileBase.PublicPageData.transValue));
                                    if (OpeningProfileBase.PublicPageData.checkTrans == 1 && Geometry.Lessthan_Or_Equal(transValue, openingProfileCircle.m_dCutDiameter))
                                    {
                                        // Built the same way as the duct replacement, with one
                                        // addition: the pole size text below.
                                        dbOpeningBase = new DbRectFloorOpening();
                                        OpeningProfileRect squareProfile = new OpeningProfileRect();
                                        squareProfile.m_cutHeight = squareProfile.m_cutWidth = openingProfileCircle.m_dCutDiameter;
                                        squareProfile.m_cutElement = cutElement;
                                        dbOpeningBase.m_profile = squareProfile;
                                        dbOpeningBase.m_strCutElementId = openingParameters.CutElementId;
                                        dbOpeningBase.m_strCutUniqueId = openingParameters.CutUniqueId;
                                        ModelHelper.GeometryHelper.UpdateHostInfo(ref dbOpeningBase, document);
                                        dbOpeningBase.m_profile.m_directionCutObj = openingProfileBase.m_directionCutObj;
                                        dbOpeningBase.m_profile.m_directionProfile = openingProfileBase.m_directionProfile;
                                        dbOpeningBase.m_profile.m_dPenetrationThickness = openingProfileBase.m_dPenetrationThickness;
                                        dbOpeningBase.m_profile.m_position = openingProfileBase.m_position;
                                        if (openingProfileBase is OpeningProfileCircle)
                                        {
                                            // The pole size is text joining the diameter, a
                                            // looked-up separator and the diameter again, so the
                                            // diameter in feet appears in the double's default
                                            // text form, for example 0.7 on both sides.
                                            dbOpeningBase.m_profile.m_dPoleSize = openingProfileCircle.m_dCutDiameter + StringLookup.GetString(650) + openingProfileCircle.m_dCutDiameter;
                                        }
                                        dbOpeningBase.m_strSpecialty = OpeningProfileBase.PublicPageData.strPoleType;
                                        dbOpeningBase.m_dHostWidth = openingParameters.HostWidth;
                                        dbOpeningBase.m_eCutObject = openingParameters.CutObjectType;
                                        dbOpeningBase.m_eHostObject = openingParameters.HostObjectType;
                                        dbOpeningBase.m_eSpeciality = openingParameters.Speciality;
                                        dbOpeningBase.m_strAxisX = openingParameters.AxisX;
                                        dbOpeningBase.m_strAxisY = openingParameters.AxisY;
                                        dbOpeningBase.m_strCutElementId = openingParameters.CutElementId;
                                        dbOpeningBase.m_strCutUniqueId = openingParameters.CutUniqueId;
                                        dbOpeningBase.m_strFloorPlan = openingParameters.FloorPlan;
                                        dbOpeningBase.m_strGuid = Guid.NewGuid().ToString();
                                        dbOpeningBase.m_strHostUniqueId = openingParameters.HostUniqueId;
                                    }
                                }
                                // For ducts, trays and pipes, one record is appended per point
                                // that passed FillOpeningParameters: either the built opening or
                                // its square replacement.
                                openings.AddLast(dbOpeningBase);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on any point ends the whole element with false after logging;
                // records already appended for earlier points or floors stay in the list.
                ExceptionLog.WriteLog(ex.Message, true);
                return false;
            }
            // Also reached when no floor gives points, so an element that crosses floors without
            // usable points still counts as success.
            return true;
        }
    }
}
