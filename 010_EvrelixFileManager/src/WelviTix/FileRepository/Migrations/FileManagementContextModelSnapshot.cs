using Evrelix.FileManager.FileManagement.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace WelviTix.FileRepository.Migrations
{
    [DbContext(typeof(FileManagementContext))]
    internal class FileManagementContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            modelBuilder.HasAnnotation("ProductVersion", "5.0.17");

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ApplicationVersion", b =>
                {
                    b.Property<int>("AppVersionId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ApplicationType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Version")
                        .HasColumnType("TEXT");

                    b.HasKey("AppVersionId");

                    b.HasIndex("Version", "ApplicationType")
                        .IsUnique();

                    b.ToTable("ApplicationVersion");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Channel", b =>
                {
                    b.Property<int>("ChannelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ChannelType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ComponentId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("DisplayChannel")
                        .HasColumnType("INTEGER");

                    b.Property<System.Guid>("Guid")
                        .HasColumnType("TEXT");

                    b.Property<bool>("HasDataInFile")
                        .HasColumnType("INTEGER");

                    b.Property<string>("InternalName")
                        .HasColumnType("TEXT");

                    b.Property<bool>("LogThisChannel")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<double>("RangeMax")
                        .HasColumnType("REAL");

                    b.Property<double>("RangeMin")
                        .HasColumnType("REAL");

                    b.Property<double>("SampleRate")
                        .HasColumnType("REAL");

                    b.Property<int>("SamplesPerFrame")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ShpfFileId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("SourceTransformId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Units")
                        .HasColumnType("INTEGER");

                    b.HasKey("ChannelId");

                    b.HasIndex("ComponentId");

                    b.HasIndex("ShpfFileId");

                    b.HasIndex("SourceTransformId");

                    b.ToTable("Channel");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Component", b =>
                {
                    b.Property<int>("ComponentId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte>("DIOSettings")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Firmware")
                        .HasColumnType("TEXT");

                    b.Property<System.Guid>("Guid")
                        .HasColumnType("TEXT");

                    b.Property<int>("ModeId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("SensorId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("SensorNumber")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ShpfFileId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("ComponentId");

                    b.HasIndex("ShpfFileId");

                    b.ToTable("Component");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.GenericFile", b =>
                {
                    b.Property<int>("GenericFileId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("FileName")
                        .HasColumnType("TEXT");

                    b.Property<int>("FileType")
                        .HasColumnType("INTEGER");

                    b.Property <int>("TrialId")
                        .HasColumnType("INTEGER");

                    b.HasKey("GenericFileId");

                    b.HasIndex("TrialId");

                    b.ToTable("GenericFile");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ShpfFile", b =>
                {
                    b.Property<int>("ShpfFileId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ApplicationVersionAppVersionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FileName")
                        .HasColumnType("TEXT");

                    b.Property<int>("TrialId")
                        .HasColumnType("INTEGER");

                    b.HasKey("ShpfFileId");

                    b.HasIndex("ApplicationVersionAppVersionId");

                    b.HasIndex("TrialId");

                    b.ToTable("ShpfFile");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Tag", b =>
                {
                    b.Property<int>("TagId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<System.DateTime?>("LastUsedDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("TagId");

                    b.ToTable("Tag");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Transform", b =>
                {
                    b.Property<int>("TransformId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("TransformType")
                        .HasColumnType("INTEGER");

                    b.HasKey("TransformId");

                    b.ToTable("Transform");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.TransformParameter", b =>
                {
                    b.Property<int>("ParameterId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ParameterType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TransformId")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Value")
                        .HasColumnType("REAL");

                    b.HasKey("ParameterId");

                    b.HasIndex("TransformId");

                    b.ToTable("TransformParameter");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Trial", b =>
                {
                    b.Property<int>("TrialId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("ChannelCount")
                        .HasColumnType("INTEGER");

                    b.Property<System.DateTime>("CollectionDate")
                        .HasColumnType("TEXT");

                    b.Property<double>("CollectionLength")
                        .HasColumnType("REAL");

                    b.Property<string>("Comments")
                        .HasColumnType("TEXT");

                    b.Property<int>("ComponentCount")
                        .HasColumnType("INTEGER");

                    b.Property<double>("ExpectedCollectionLength")
                        .HasColumnType("REAL");

                    b.Property<System.Guid>("Guid")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<byte>("TriggerSetting")
                        .HasColumnType("INTEGER");

                    b.HasKey("TrialId");

                    b.ToTable("Trial");
                });

            modelBuilder.Entity("ParentChildComponentMap", b =>
                {
                    b.Property<int>("ChildComponentId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ParentComponentId")
                        .HasColumnType("INTEGER");

                    b.HasKey("ChildComponentId", "ParentComponentId");

                    b.HasIndex("ParentComponentId");

                    b.ToTable("ParentChildComponentMap");
                });

            modelBuilder.Entity("TransformInputChannelMap", b =>
                {
                    b.Property<int>("InputChannelId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TransformId")
                        .HasColumnType("INTEGER");

                    b.HasKey("InputChannelId", "TransformId");

                    b.HasIndex("TransformId");

                    b.ToTable("TransformInputChannelMap");
                });

            modelBuilder.Entity("TrialTagMap", b =>
                {
                    b.Property<int>("TagId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TrialId")
                        .HasColumnType("INTEGER");

                    b.HasKey("TagId", "TrialId");

                    b.HasIndex("TrialId");

                    b.ToTable("TrialTagMap");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Channel", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Component", "Component")
                        .WithMany("Channels")
                        .HasForeignKey("ComponentId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Evrelix.FileManager.FileManagement.Model.ShpfFile", "ShpfFile")
                        .WithMany("Channels")
                        .HasForeignKey("ShpfFileId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Transform", "SourceTransform")
                        .WithMany("OutputChannels")
                        .HasForeignKey("SourceTransformId");

                    b.Navigation("Component");

                    b.Navigation("ShpfFile");

                    b.Navigation("SourceTransform");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Component", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.ShpfFile", "ShpfFile")
                        .WithMany("Components")
                        .HasForeignKey("ShpfFileId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ShpfFile");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.GenericFile", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Trial", "Trial")
                        .WithMany("GenericFiles")
                        .HasForeignKey("TrialId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Trial");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ShpfFile", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.ApplicationVersion", "ApplicationVersion")
                        .WithMany("ShpfFiles")
                        .HasForeignKey("ApplicationVersionAppVersionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Trial", "Trial")
                        .WithMany("ShpfFiles")
                        .HasForeignKey("TrialId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ApplicationVersion");

                    b.Navigation("Trial");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.TransformParameter", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Transform", "Transform")
                        .WithMany("Parameters")
                        .HasForeignKey("TransformId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Transform");
                });

            modelBuilder.Entity("ParentChildComponentMap", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Component", null)
                        .WithMany()
                        .HasForeignKey("ChildComponentId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Component", null)
                        .WithMany()
                        .HasForeignKey("ParentComponentId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("TransformInputChannelMap", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Channel", null)
                        .WithMany()
                        .HasForeignKey("InputChannelId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Transform", null)
                        .WithMany()
                        .HasForeignKey("TransformId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("TrialTagMap", b =>
                {
                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Tag", null)
                        .WithMany()
                        .HasForeignKey("TagId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Evrelix.FileManager.FileManagement.Model.Trial", null)
                        .WithMany()
                        .HasForeignKey("TrialId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ApplicationVersion", b =>
                {
                    b.Navigation("ShpfFiles");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Component", b =>
                {
                    b.Navigation("Channels");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ShpfFile", b =>
                {
                    b.Navigation("Channels");

                    b.Navigation("Components");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Transform", b =>
                {
                    b.Navigation("OutputChannels");

                    b.Navigation("Parameters");
                });

            modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Trial", b =>
            {
                    b.Navigation("GenericFiles");

                    b.Navigation("ShpfFiles");
                });
        }
    }
}
