using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using App.Licensing;


namespace App.Drawing
{
    public static partial class CadCommands
    {
        public partial class LineFrameJig : DrawJig
        {
            [CommandMethod("EIDCHX")]
            public void DrawTickedLine()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;

                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {

                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentySeven, "Continuous", 4, LineWeight.LineWeight015, true, "Normal");
                    EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentyOne, "Continuous", 230, LineWeight.LineWeight015, true, "Çizgitipi");
                    isActive = true;
                    while (isActive)
                    {
                        firstPoint = new Point3d();
                        secondPoint = new Point3d();
                        baseLine = new Line();
                        sideLineTwo = new Line();
                        sideLineThree = new Line();
                        endTickOne = new Line();
                        diagonalLine = new Line();
                        PromptPointOptions options = new PromptPointOptions("Birinci Noktayı Gösteriniz:");
                        options.AllowNone = true;
                        PromptPointResult startPointres = ed.GetPoint(options);
                        if (startPointres.Status == PromptStatus.Cancel)
                        {
                            ed.WriteMessage("Kapandı");
                            isActive = false;
                        }
                        else if (startPointres.Status == PromptStatus.None)
                        {
                            isActive = false;
                        }
                        else
                        {
                            firstPoint = startPointres.Value;
                            PromptResult drag = ed.Drag(this);
                            if (drag.Status == PromptStatus.OK)
                            {
                                EntityHelpers.AddToModelSpace(db, baseLine);
                                EntityHelpers.AddToModelSpace(db, sideLineTwo);

                                EntityHelpers.AddToModelSpace(db, sideLineThree);

                                EntityHelpers.AddToModelSpace(db, endTickOne);

                                EntityHelpers.AddToModelSpace(db, diagonalLine);
                                tr.TransactionManager.QueueForGraphicsFlush();
                            }
                        }
                    }
                    tr.Commit();
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                draw.Geometry.Draw(baseLine);
                draw.Geometry.Draw(sideLineTwo);
                draw.Geometry.Draw(sideLineThree);
                draw.Geometry.Draw(endTickOne);
                draw.Geometry.Draw(diagonalLine);
                return true;
            }
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {
                Point3d randompoint3dfor2 = new Point3d();
                Point3d randompoint3dfor2c = new Point3d();
                Point3d rndpt1 = new Point3d();
                Point3d rndpt2 = new Point3d();
                Point3dCollection randompointcollection1 = new Point3dCollection();

                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nİkinci Noktayı Gösteriniz:");
                jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates |
                    UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);
                jigOpts.UseBasePoint = true;
                jigOpts.BasePoint = firstPoint;
                PromptPointResult dres = prompts.AcquirePoint(jigOpts);
                if (dres.Status == PromptStatus.Cancel)
                {
                    ed.WriteMessage("Kapandı");
                    isActive = false;
                    return SamplerStatus.Cancel;
                }
                if (dres.Status != PromptStatus.OK)
                {
                    isActive = false;
                    return SamplerStatus.Cancel;
                }
                isActive = true;
                secondPoint = dres.Value;

                baseLine.StartPoint = firstPoint;
                baseLine.EndPoint = secondPoint;

                rndpt1 = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 200 * DrawingSettings.PageWidth / 100, true);
                rndpt2 = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 300 * DrawingSettings.PageWidth / 100, true);
                randompoint3dfor2 = Point3dExtensions.MoveTowards(secondPoint, firstPoint, 200 * DrawingSettings.PageWidth / 100, true);
                randompoint3dfor2c = Point3dExtensions.MoveTowards(secondPoint, firstPoint, 300 * DrawingSettings.PageWidth / 100, true);

                randompointcollection1 = new Point3dCollection();
                randompointcollection1.Add(rndpt1);
                randompointcollection1.Add(rndpt2);

                Point3dCollection ptcg1 = EntityExtensions.OffsetSegments(randompointcollection1, 150 * DrawingSettings.PageWidth / 100);

                Point3dCollection ptcg2 = EntityExtensions.OffsetSegments(randompointcollection1, -150 * DrawingSettings.PageWidth / 100);

                sideLineTwo.StartPoint = ptcg1[0];
                sideLineTwo.EndPoint = ptcg2[0];

                sideLineThree.StartPoint = ptcg1[1];
                sideLineThree.EndPoint = ptcg2[1];
                Point3dCollection ptcg3, ptcg4;
                Point3dCollection randompointcollectionsolid = new Point3dCollection();

                randompointcollectionsolid.Add(randompoint3dfor2);
                randompointcollectionsolid.Add(randompoint3dfor2c);

                ptcg3 = EntityExtensions.OffsetSegments(randompointcollectionsolid, 150 * DrawingSettings.PageWidth / 100);

                ptcg4 = EntityExtensions.OffsetSegments(randompointcollectionsolid, -150 * DrawingSettings.PageWidth / 100);
                endTickOne.StartPoint = ptcg3[0];
                endTickOne.EndPoint = ptcg4[0];

                diagonalLine.StartPoint = ptcg3[1];
                diagonalLine.EndPoint = ptcg4[1];

                CadExtensions.SetLayer(baseLine, DrawingSettings.KeyTwentyOne);
                CadExtensions.SetLayer(sideLineTwo, DrawingSettings.KeyTwentySeven);

                CadExtensions.SetLayer(sideLineThree, DrawingSettings.KeyTwentySeven);

                CadExtensions.SetLayer(endTickOne, DrawingSettings.KeyTwentySeven);

                CadExtensions.SetLayer(diagonalLine, DrawingSettings.KeyTwentySeven);
                return SamplerStatus.OK;
            }

            static LineFrameJig()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(LineFrameJig));
            }
        }

        [System.ComponentModel.LicenseProvider(typeof(TrialLicenseProvider))]
        public class ArrowPolylineJig : DrawJig
        {
            Point3d firstPoint;

            Point3d secondPoint;

            Polyline arrowPolyline;

            bool isSampling;

            [CommandMethod("EIPDX")]
            public void DrawArrowPolyline()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;

                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {

                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentySeven, "Continuous", 4, LineWeight.LineWeight015, true, "Normal");
                    isSampling = true;
                    while (isSampling)
                    {
                        firstPoint = new Point3d();
                        secondPoint = new Point3d();
                        arrowPolyline = new Polyline();
                        PromptPointOptions options = new PromptPointOptions("Birinci Noktayı Gösteriniz:");
                        options.AllowNone = true;
                        PromptPointResult startPointres = ed.GetPoint(options);
                        if (startPointres.Status == PromptStatus.Cancel)
                        {

                            ed.WriteMessage("Kapandı");
                            isSampling = false;
                        }
                        else if (startPointres.Status == PromptStatus.None)
                        {
                            isSampling = false;
                        }
                        else
                        {

                            firstPoint = startPointres.Value;
                            PromptResult drag = ed.Drag(this);
                            if (drag.Status == PromptStatus.OK)
                            {
                                EntityHelpers.AddToModelSpace(db, arrowPolyline);
                                tr.TransactionManager.QueueForGraphicsFlush();
                            }
                        }
                    }
                    tr.Commit();
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                draw.Geometry.Draw(arrowPolyline);
                return true;
            }
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {

                Point3d pt3da;
                Point3d pt3db;
                Point3d pt3dc;
                Point3dCollection pt3dadds1;
                Point3dCollection pt3dadds2;
                Point3dCollection pt3dnews;

                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nİkinci Noktayı Gösteriniz:");

                jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates |

                    UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);

                jigOpts.UseBasePoint = true;

                jigOpts.BasePoint = firstPoint;
                PromptPointResult dres = prompts.AcquirePoint(jigOpts);
                if (dres.Status == PromptStatus.Cancel)
                {
                    ed.WriteMessage("Kapandı");
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                if (dres.Status != PromptStatus.OK)
                {
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                isSampling = true;
                secondPoint = dres.Value;
                pt3da = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 0.5, false);
                pt3db = Point3dExtensions.MoveTowards(firstPoint, secondPoint, -70 * DrawingSettings.PageWidth / 100, true);
                pt3dc = Point3dExtensions.MoveTowards(pt3da, firstPoint, 34 * DrawingSettings.PageWidth / 100, true);
                Point3d ptcoll = Point3dExtensions.MoveTowards(secondPoint, firstPoint, -70 * DrawingSettings.PageWidth / 100, true);
                Point3d ptcoll2 = Point3dExtensions.MoveTowards(pt3da, secondPoint, 34 * DrawingSettings.PageWidth / 100, true);
                pt3dadds1 = new Point3dCollection();
                pt3dadds1.Add(pt3dc);
                pt3dadds1.Add(pt3da);

                pt3dnews = EntityExtensions.OffsetSegments(pt3dadds1, 55 * DrawingSettings.PageWidth / 100);


                Point3d ptc3 = Point3dExtensions.MoveTowards(pt3dnews[0], pt3dnews[1], 0.5, false);

                pt3dadds2 = new Point3dCollection();
                pt3dadds2.Add(ptcoll2);
                pt3dadds2.Add(pt3da);

                Point3dCollection pt3dnewsc = EntityExtensions.OffsetSegments(pt3dadds2, 55 * DrawingSettings.PageWidth / 100);

                Point3d ptc3c = Point3dExtensions.MoveTowards(pt3dnewsc[0], pt3dnewsc[1], 0.5, false);

                Polyline pl = new Polyline();

                pl.AddVertexAt(0, CadExtensions.ToPoint2d(pt3db), 0, 0, 0);
                pl.AddVertexAt(1, CadExtensions.ToPoint2d(pt3dc), 0, 0, 0);
                pl.AddVertexAt(2, CadExtensions.ToPoint2d(ptc3), 0, 0, 0);
                pl.AddVertexAt(3, CadExtensions.ToPoint2d(ptc3c), 0, 0, 0);
                pl.AddVertexAt(4, CadExtensions.ToPoint2d(ptcoll2), 0, 0, 0);
                pl.AddVertexAt(5, CadExtensions.ToPoint2d(ptcoll), 0, 0, 0);

                arrowPolyline.Dispose();
                arrowPolyline = pl;
                CadExtensions.SetLayer(arrowPolyline, DrawingSettings.KeyTwentySeven);
                return SamplerStatus.OK;
            }

            static ArrowPolylineJig()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(ArrowPolylineJig));
            }
        }

        [System.ComponentModel.LicenseProvider(typeof(TrialLicenseProvider))]
        public class LabeledLineJig : DrawJig
        {
            Point3d firstPoint;

            Point3d secondPoint;

            Line baseLine;

            Polyline leftPolyline;

            Polyline rightPolyline;

            DBText firstLabel;

            DBText secondLabel;

            bool isSampling;

            [CommandMethod("EIPQX")]
            public void DrawLabeledLine()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;

                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {

                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentyFive, "Continuous", 1, LineWeight.LineWeight050, true, "Gizli");
                    isSampling = true;
                    while (isSampling)
                    {
                        firstPoint = new Point3d();
                        secondPoint = new Point3d();
                        baseLine = new Line();
                        leftPolyline = new Polyline();
                        rightPolyline = new Polyline();
                        firstLabel = new DBText();
                        secondLabel = new DBText();
                        PromptPointOptions options = new PromptPointOptions("Birinci Noktayı Gösteriniz:");
                        options.AllowNone = true;
                        PromptPointResult startPointres = ed.GetPoint(options);
                        if (startPointres.Status == PromptStatus.Cancel)
                        {

                            ed.WriteMessage("Kapandı");
                            isSampling = false;
                        }
                        else if (startPointres.Status == PromptStatus.None)
                        {
                            isSampling = false;
                        }
                        else
                        {

                            firstPoint = startPointres.Value;
                            PromptResult drag = ed.Drag(this);
                            if (drag.Status == PromptStatus.OK)
                            {
                                EntityHelpers.AddToModelSpace(db, leftPolyline);
                                EntityHelpers.AddToModelSpace(db, rightPolyline);
                                EntityHelpers.AddToModelSpace(db, firstLabel);
                                EntityHelpers.AddToModelSpace(db, secondLabel);
                                tr.TransactionManager.QueueForGraphicsFlush();
                            }
                        }
                    }
                    tr.Commit();
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                draw.Geometry.Draw(baseLine);
                draw.Geometry.Draw(leftPolyline);
                draw.Geometry.Draw(rightPolyline);
                draw.Geometry.Draw(firstLabel);
                draw.Geometry.Draw(secondLabel);
                return true;
            }
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {

                double angr;
                Database db;
                Editor ed;
                ObjectId j;
                Point3d ptc1;
                Point3d ptc1c;
                Point3d ptc2;
                Point3d ptc2c;
                Point3dCollection pdd1;
                Polyline pl1;
                Polyline pl2;

                db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nİkinci Noktayı Gösteriniz:");
                jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates |
                    UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);
                jigOpts.UseBasePoint = true;
                jigOpts.BasePoint = firstPoint;
                PromptPointResult dres = prompts.AcquirePoint(jigOpts);
                if (dres.Status == PromptStatus.Cancel)
                {
                    ed.WriteMessage("Kapandı");
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                if (dres.Status != PromptStatus.OK)
                {
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                isSampling = true;
                secondPoint = dres.Value;
                baseLine.StartPoint = firstPoint;
                baseLine.EndPoint = secondPoint;
                baseLine.Color = Color.FromColorIndex(ColorMethod.ByColor, 252);
                j = EntityHelpers.GetTextStyleId(db, TextUnit.Standard.ToString());
                firstLabel.TextStyleId = j;
                secondLabel.TextStyleId = j;
                firstLabel.Oblique = 0;
                secondLabel.Oblique = 0;
                firstLabel.Justify = AttachmentPoint.BottomLeft;

                secondLabel.Justify = AttachmentPoint.BottomLeft;
                firstLabel.WidthFactor = 0.7;
                secondLabel.WidthFactor = 0.7;
                firstLabel.TextString = "##.#";
                secondLabel.TextString = "##.#";
                firstLabel.Height = 450 * DrawingSettings.PageWidth / 100;
                secondLabel.Height = 450 * DrawingSettings.PageWidth / 100;
                CadExtensions.SetLayer(firstLabel, DrawingSettings.KeyTwentyFive);

                CadExtensions.SetLayer(secondLabel, DrawingSettings.KeyTwentyFive);
                leftPolyline.Dispose();
                rightPolyline.Dispose();
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    ptc1 = Point3dExtensions.MoveTowards(firstPoint, secondPoint, -200 * DrawingSettings.PageWidth / 100, true);
                    ptc2 = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 200 * DrawingSettings.PageWidth / 100, true);
                    ptc1c = Point3dExtensions.MoveTowards(secondPoint, firstPoint, -200 * DrawingSettings.PageWidth / 100, true);
                    ptc2c = Point3dExtensions.MoveTowards(secondPoint, firstPoint, 200 * DrawingSettings.PageWidth / 100, true);
                    pdd1 = new Point3dCollection();

                    pdd1.Add(ptc1);

                    pdd1.Add(ptc1c);
                    Point3dCollection pdd = EntityExtensions.OffsetSegments(pdd1, 500 * DrawingSettings.PageWidth / 100);
                    pl1 = new Polyline();
                    pl1.AddVertexAt(0, CadExtensions.ToPoint2d(pdd[0]), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);
                    pl1.AddVertexAt(1, CadExtensions.ToPoint2d(ptc1), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);
                    pl1.AddVertexAt(2, CadExtensions.ToPoint2d(ptc2), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);

                    pl2 = new Polyline();
                    pl2.AddVertexAt(0, CadExtensions.ToPoint2d(pdd[1]), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);
                    pl2.AddVertexAt(1, CadExtensions.ToPoint2d(ptc1c), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);
                    pl2.AddVertexAt(2, CadExtensions.ToPoint2d(ptc2c), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);
                    leftPolyline = pl1;
                    rightPolyline = pl2;
                    CadExtensions.SetLayer(leftPolyline, DrawingSettings.KeyTwentyFive);
                    CadExtensions.SetLayer(rightPolyline, DrawingSettings.KeyTwentyFive);

                    angr = GeometryExtensions.GetNormalizedAngle(baseLine);
                    if (angr > Math.PI / 2.0 && angr < Math.PI)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else if (angr > Math.PI * 3 / 2)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                    }

                    double abc = baseLine.Angle;
                    double xyz, lll;
                    if (abc > Math.PI / 2 && abc <= Math.PI * 3 / 2)
                    {
                        xyz = -1;
                        lll = 5;
                    }
                    else
                    {
                        xyz = 1;
                        lll = 1;
                    }
                    Point3dCollection c1 = new Point3dCollection();
                    {

                        c1.Add(firstPoint);

                        c1.Add(secondPoint);
                    }
                    Point3dCollection lpt7 = EntityExtensions.OffsetSegments(c1, (lll * 100) * DrawingSettings.PageWidth / 100);

                    Point3d pt9 = Point3dExtensions.MoveTowards(lpt7[0], lpt7[1], -(100 * xyz * 1) * DrawingSettings.PageWidth / 100, true);

                    Point3d pt10 = Point3dExtensions.MoveTowards(lpt7[1], lpt7[0], (100 * xyz * 1) * DrawingSettings.PageWidth / 100, true);
                    if (angr > Math.PI / 2 && angr <= Math.PI * 3 / 2)
                    {
                        firstLabel.Position = pt9;
                        secondLabel.Position = pt10;
                        firstLabel.AlignmentPoint = pt9;
                        secondLabel.AlignmentPoint = pt10;

                    }
                    else
                    {

                        firstLabel.Position = pt9;
                        secondLabel.Position = pt10;
                        firstLabel.AlignmentPoint = pt9;
                        secondLabel.AlignmentPoint = pt10;

                    }
                }
                else
                {
                    Point3d pd1 = Point3dExtensions.MoveTowards(firstPoint, secondPoint, -(200 * DrawingSettings.PageWidth / 100), true);

                    Point3d pd2 = Point3dExtensions.MoveTowards(firstPoint, secondPoint, (200 * DrawingSettings.PageWidth / 100), true);

                    Point3d pd3 = Point3dExtensions.MoveTowards(secondPoint, firstPoint, -(200 * DrawingSettings.PageWidth / 100), true);

                    Point3d pd4 = Point3dExtensions.MoveTowards(secondPoint, firstPoint, (200 * DrawingSettings.PageWidth / 100), true);
                    pl1 = new Polyline();
                    pl1.AddVertexAt(0, CadExtensions.ToPoint2d(pd1), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);

                    pl1.AddVertexAt(1, CadExtensions.ToPoint2d(pd2), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);
                    pl2 = new Polyline();
                    pl2.AddVertexAt(0, CadExtensions.ToPoint2d(pd3), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);

                    pl2.AddVertexAt(1, CadExtensions.ToPoint2d(pd4), 0, 30 * DrawingSettings.PageWidth / 100, 30 * DrawingSettings.PageWidth / 100);
                    leftPolyline = pl1;
                    rightPolyline = pl2;
                    CadExtensions.SetLayer(leftPolyline, DrawingSettings.KeyTwentyFive);
                    CadExtensions.SetLayer(rightPolyline, DrawingSettings.KeyTwentyFive);

                    angr = GeometryExtensions.GetNormalizedAngle(baseLine);
                    if (angr > Math.PI / 2.0 && angr < Math.PI)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else if (angr > Math.PI * 3 / 2)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                    }
                    double abc = baseLine.Angle;
                    double xyz;
                    if (abc > Math.PI / 2 && abc <= Math.PI * 3 / 2)
                    {
                        xyz = -1;
                    }
                    else
                    {
                        xyz = 1;
                    }
                    Point3dCollection c1 = new Point3dCollection();
                    {

                        c1.Add(firstPoint);

                        c1.Add(secondPoint);
                    }
                    Point3dCollection lpt7 = EntityExtensions.OffsetSegments(c1, (xyz * 100) * DrawingSettings.PageWidth / 100);

                    Point3d pt9 = Point3dExtensions.MoveTowards(lpt7[0], lpt7[1], -(100 * xyz * 1) * DrawingSettings.PageWidth / 100, true);

                    Point3d pt10 = Point3dExtensions.MoveTowards(lpt7[1], lpt7[0], (100 * xyz * 1) * DrawingSettings.PageWidth / 100, true);
                    firstLabel.Position = pt9;
                    secondLabel.Position = pt10;
                    firstLabel.AlignmentPoint = pt9;
                    secondLabel.AlignmentPoint = pt10;
                }
                return SamplerStatus.OK;
            }

            static LabeledLineJig()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(LabeledLineJig));
            }
        }

        [System.ComponentModel.LicenseProvider(typeof(TrialLicenseProvider))]
        public partial class AlignedDimensionJig : DrawJig
        {
            Point3d AlignedCursorPoint;

            Point3d AlignedFirstPoint;

            Point3d AlignedSecondPoint;

            AlignedDimension PreviewAlignedDimension;

        }
    }
}
