/*
 * Collects opening records for MEP elements that cross host elements. CollectPass walks the cut
 * elements in a progress window. For each one it gathers hosts from every non-null document
 * through the abstract FindHosts, drops repeats by UniqueId, and hands the hosts to the abstract
 * CreateOpenings. LineHostCollectorBase chains three passes and, at each point where a cut
 * element's line crosses a host, fills parameters, picks a clearance and builds the record through
 * BuildRecord. The openings list is shared by reference across all passes, and records added
 * before a failure or cancel stay in it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Assist;
using BraleTec.Public;
using HYCodeBase.WinForm;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using HYOpeningCommon.Public;
using OpeningFramework;
using WelviVio.ProgressBar;

namespace OpeningCollectorSteps
{
    /// <summary>
    /// Shared flow of the collectors that turn cut elements crossing hosts into opening records:
    /// one progress window per pass, one step per cut element, hosts found in every document
    /// (each host once per cut element), cancel checked after every element.
    /// </summary>
    internal abstract class CrossingCollectorBase : FloorOpeningCreatorBase
    {
        protected CrossingCollectorBase(ref List<Document> documents, WindowHandle parentWindow)
            : base(ref documents, parentWindow)
        {
        }

        /// <summary>
        /// 文档中被剪切体穿过的宿主
        /// </summary>
        protected abstract List<Element> FindHosts(Element cutElement, Document doc);

        /// <summary>
        /// 为被剪切体穿过的每个宿主生成开洞记录；失败返回 false
        /// </summary>
        protected abstract bool CreateOpenings(List<Element> hosts, Element cutElement, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document);

        /// <summary>
        /// 一遍收集：进度条每个被剪切体走一格；失败、异常或取消时返回 false，已加入的记录保留
        /// </summary>
        protected bool CollectPass(IReadOnlyCollection<Element> cutElements, string title, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            // The bar's maximum is the cut element count, so each element moves it one step. It is
            // created before the try so the catch can dispose it.
            ProgressBarForm progressBarForm = new ProgressBarForm(cutElements.Count, ProgressBarStyle.Blocks, true);
            try
            {
                progressBarForm.Text = title;
                progressBarForm.ShowInTaskbar = false;
                // The window is shown with ParentWindow as its owner and kept out of the taskbar.
                progressBarForm.Show(this.ParentWindow);
                foreach (Element cutElement in cutElements)
                {
                    List<Element> hosts = new List<Element>();
                    // The UniqueId set is rebuilt for each cut element. A host reported by two
                    // documents is passed once for this element, but it can be found again for the
                    // next element.
                    HashSet<string> hostIds = new HashSet<string>();
                    foreach (Document doc in this.Documents)
                    {
                        // Null entries in the document list are skipped rather than searched.
                        if (doc == null)
                        {
                            continue;
                        }
                        foreach (Element host in this.FindHosts(cutElement, doc))
                        {
                            if (hostIds.Add(host.UniqueId))
                            {
                                hosts.Add(host);
                            }
                        }
                    }
                    // A cut element with no hosts skips CreateOpenings and only advances the bar.
                    // A false from CreateOpenings ends the whole pass at once.
                    if (hosts.Count > 0 && !this.CreateOpenings(hosts, cutElement, pointSorts, ref openings, document))
                    {
                        // There is no finally or using block, so the window is disposed on each
                        // exit path by hand.
                        progressBarForm.Dispose();
                        return false;
                    }
                    progressBarForm.RefreshProgressBar();
                    // Cancel is read only after the current element has finished, so that
                    // element's records are kept before the pass stops.
                    if (progressBarForm.m_stopTag)
                    {
                        progressBarForm.Dispose();
                        return false;
                    }
                }
                progressBarForm.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                progressBarForm.Dispose();
                // Only the message is logged. The caller receives the same false as for a failure
                // or a cancel.
                ExceptionLog.WriteLog(ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// 由填好的开洞参数生成记录：轮廓（矩形取高宽与转角，圆形取直径）、外扩 clearance（英尺）、
        /// 生成记录，圆洞再按设置转为方洞（GeometryHelper.copyDbo）
        /// </summary>
        protected static DbOpeningBase BuildRecord(DbOpeningBase dbOpening, OpeningData.OpeningParameters parameters, Element cutElement, double clearance, Document document)
        {
            OpeningProfileBase profile;
            // Only these three circular record types get a round profile sized by diameter. Every
            // other record type gets a rectangle.
            if (dbOpening is DbCircleWallOpening || dbOpening is DbCircleFloorOpening || dbOpening is DbCircleBeamOpening)
            {
                OpeningProfileCircle circle = new OpeningProfileCircle();
                circle.m_dCutDiameter = parameters.CutDiameter;
                circle.m_cutElement = cutElement;
                profile = circle;
            }
            else
            {
                OpeningProfileRect rect = new OpeningProfileRect();
                rect.m_cutHeight = parameters.CutHeight;
                rect.m_cutWidth = parameters.CutWidth;
                rect.m_angle = parameters.PlanAngle;
                rect.m_cutElement = cutElement;
                profile = rect;
            }
            // The clearance is written into the parameters before ApplyExtension, which receives
            // them together with the profile.
            parameters.ExtendDist = clearance;
            ModelHelper.GeometryHelper.ApplyExtension(ref profile, parameters);
            ModelHelper.GeometryHelper.BuildOpening(parameters, ref dbOpening, profile);
            DbOpeningBase converted = null;
            // Because && is evaluated left to right, copyDbo runs on every call. The converted
            // record is returned only when copyDbo succeeds and checkTrans is 1. Otherwise the
            // filled dbOpening is returned.
            return ModelHelper.GeometryHelper.copyDbo(dbOpening, ref converted, document) && OpeningProfileBase.PublicPageData.checkTrans == 1 ? converted : dbOpening;
        }
    }

    /// <summary>
    /// Ducts, cable trays and pipes through hosts with a location line (walls, beams): an opening
    /// at every point where the centre line crosses the host's line
    /// (ModelHelper.GeometryHelper.GetCrossPoints); round sections (pipes, round ducts) get round
    /// openings, the rest rectangular ones.
    /// </summary>
    internal abstract class LineHostCollectorBase : CrossingCollectorBase
    {
        protected LineHostCollectorBase(ref List<Document> documents, WindowHandle parentWindow)
            : base(ref documents, parentWindow)
        {
        }

        /// <summary>
        /// 新的空开洞记录（该宿主种类的圆洞或方洞）
        /// </summary>
        protected abstract DbOpeningBase NewOpening(bool round);

        /// <summary>
        /// 风管、桥架、水管三遍，任一遍失败或取消即停止
        /// </summary>
        public override bool CollectOpenings(MEPData mepData, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            // The passes run ducts, then trays, then pipes, and all three share m_lstInfos as the
            // point list. Short-circuit && means a failed or cancelled duct pass skips the tray
            // and pipe passes. Records from passes that already finished stay in openings.
            return this.CollectPass(mepData.m_lstDuct, StringLookup.GetString(2134), mepData.m_lstInfos, ref openings, document)
                && this.CollectPass(mepData.m_lstCableTray, StringLookup.GetString(2154), mepData.m_lstInfos, ref openings, document)
                && this.CollectPass(mepData.m_lstPipe, StringLookup.GetString(2178), mepData.m_lstInfos, ref openings, document);
        }

        protected override bool CreateOpenings(List<Element> hosts, Element cutElement, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            // A cut element without a centre line fails here, which ends the whole pass in
            // CollectPass.
            Line line = ModelHelper.GeometryHelper.GetCurveLine(cutElement, document);
            if (line == null)
            {
                return false;
            }
            // The section shape is decided once per cut element and applies to every host and
            // crossing point it has.
            bool round = ModelHelper.GeometryHelper.IsRoundSection(cutElement);
            // Clearance on each side in mm: pipes by the rule table, trays and ducts by the page.
            FloorPageSettings page = OpeningProfileBase.FloorPageData;
            foreach (Element host in hosts)
            {
                foreach (XYZ point in ModelHelper.GeometryHelper.GetCrossPoints(line, host, document))
                {
                    OpeningData.OpeningParameters parameters = new OpeningData.OpeningParameters();
                    DbOpeningBase dbOpening = this.NewOpening(round);
                    // A crossing point whose parameters cannot be filled is skipped on its own.
                    // The other points still produce records, and the method still returns true.
                    if (!ModelHelper.GeometryHelper.FillOpeningParameters(ref dbOpening, ref parameters, point, host, cutElement, pointSorts, page, document))
                    {
                        continue;
                    }
                    // Any element that is neither a Pipe nor a CableTray falls to DuctValue. For
                    // example, a tray with CableTrayValue 50 gets 50 mm, which becomes about 0.164
                    // ft before BuildRecord.
                    double clearance = cutElement is Pipe ? OpeningProfileBase.GetExtendDist(parameters.CutDiameter, page)
                        : Convert.ToDouble(cutElement is CableTray ? page.CableTrayValue : page.DuctValue);
                    openings.AddLast(BuildRecord(dbOpening, parameters, cutElement, AssistFunc.mmToFeet(clearance), document));
                }
            }
            // True is returned even when no crossing point produced a record, so the pass goes on
            // to the next cut element.
            return true;
        }
    }
}
