using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace JalbeTec.MP3Trim.Tests
{
    public class RecordSerializerTests
    {
        public enum Mood
        {
            Calm,
            Loud,
        }

        public sealed class Album
        {
            public Album()
            {
                Songs = new List<Song>();
                Years = new List<int>();
                Moods = new List<Mood>();
            }

            [Key]
            public int Id { get; set; }

            public string Title { get; set; }

            public double Rating { get; set; }

            public DateTime Released { get; set; }

            public Mood Mood { get; set; }

            public int? Plays { get; set; }

            public List<Song> Songs { get; set; }

            public Uri Site { get; set; }

            public int SongCount { get { return Songs.Count; } }

            public List<int> Years { get; set; }

            public List<Mood> Moods { get; set; }

            [Nested]
            public List<Album> Related { get; set; }

            [Nested]
            public Album Sequel { get; set; }
        }

        public sealed class Song
        {
            public string Name { get; set; }

            public int Seconds { get; set; }
        }

        [Fact]
        public void SavedRecordsAndTheirChildrenReadBack()
        {
            var albums = new[]
            {
                new Album { Id = 1, Title = "It's here", Rating = 4.5, Released = new DateTime(2015, 3, 4, 5, 6, 7), Mood = Mood.Loud },
                new Album { Id = 2, Title = @"C:\Music\Second\", Rating = -1, Released = new DateTime(2010, 1, 2), Plays = 3, Site = new Uri("http://localhost/second") },
            };
            albums[0].Years.AddRange(new[] { 2014, 2015 });
            albums[0].Moods.AddRange(new[] { Mood.Loud, Mood.Calm });
            albums[0].Songs.Add(new Song { Name = "One", Seconds = 180 });
            albums[0].Songs.Add(new Song { Name = "Two", Seconds = 200 });
            albums[1].Songs.Add(new Song { Name = "Three", Seconds = 90 });

            var stream = new MemoryStream();
            new RecordSerializer<Album>().Save(stream, albums);
            var saved = Encoding.UTF8.GetString(stream.ToArray());
            // Each nested property has a schema block of its own.
            Assert.Contains("meta(\"Related" + ResourceLookup.GetString(1992788658) + "\")", saved);
            Assert.Contains("meta(\"Sequel" + ResourceLookup.GetString(1992788658) + "\")", saved);
            stream.Position = 0;
            var read = new RecordSerializer<Album>().Read(stream).ToList();

            Assert.Equal(2, read.Count);
            for (int i = 0; i < albums.Length; i++)
            {
                Assert.Equal(albums[i].Id, read[i].Id);
                Assert.Equal(albums[i].Title, read[i].Title);
                Assert.Equal(albums[i].Rating, read[i].Rating);
                Assert.Equal(albums[i].Released, read[i].Released);
                Assert.Equal(albums[i].Mood, read[i].Mood);
                Assert.Equal(albums[i].Plays, read[i].Plays);
                Assert.Equal(albums[i].Site, read[i].Site);
                Assert.Equal(albums[i].Years, read[i].Years);
                Assert.Equal(albums[i].Moods, read[i].Moods);
                Assert.Equal(albums[i].Songs.Select(s => s.Name + s.Seconds), read[i].Songs.Select(s => s.Name + s.Seconds));
            }
        }

        public sealed class Playlist
        {
            public Playlist()
            {
                Names = new List<string>();
            }

            public string Title { get; set; }

            public List<string> Names { get; set; }

            [Nested]
            public List<Playlist> Links { get; set; }
        }

        [Fact]
        public void RecordsWithoutAKeyReadBackWithoutTheirChildren()
        {
            var playlist = new Playlist { Title = "Mix" };
            playlist.Names.Add("One");

            var stream = new MemoryStream();
            new RecordSerializer<Playlist>().Save(stream, new[] { playlist });
            stream.Position = 0;

            Assert.Equal("Mix", new RecordSerializer<Playlist>().Read(stream).Single().Title);
        }
    }
}
