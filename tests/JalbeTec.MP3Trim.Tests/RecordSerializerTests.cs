using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            }

            [Key]
            public int Id { get; set; }

            public string Title { get; set; }

            public double Rating { get; set; }

            public DateTime Released { get; set; }

            public Mood Mood { get; set; }

            public int? Plays { get; set; }

            public List<Song> Songs { get; set; }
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
                new Album { Id = 2, Title = "Second", Rating = -1, Released = new DateTime(2010, 1, 2), Plays = 3 },
            };
            albums[0].Songs.Add(new Song { Name = "One", Seconds = 180 });
            albums[0].Songs.Add(new Song { Name = "Two", Seconds = 200 });
            albums[1].Songs.Add(new Song { Name = "Three", Seconds = 90 });

            var stream = new MemoryStream();
            new RecordSerializer<Album>().Save(stream, albums);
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
                Assert.Equal(albums[i].Songs.Select(s => s.Name + s.Seconds), read[i].Songs.Select(s => s.Name + s.Seconds));
            }
        }
    }
}
